 
/*
 * Defines the connection states, failure reasons and sign-in targets, and the manager interface
 * that takes a form, status display, logger and poller through setters. userRequestedStateChange
 * takes no argument, so the request carries no target state. The result is read back through
 * getConnectionState and getFailureState.
 */
namespace alvoLin
{
    public enum ConnectionState
    {
        /// <summary>
        /// Listed first, so it has value 0 and a default-initialized ConnectionState is
        /// Disconnected.
        /// </summary>
        Disconnected,
        ValidatingCredentials,
        StartingTVNC,
        ServiceSearch, 
        JingleLogin,
        Connected,
        LocalConnected,
        CancellingConnection, 
        Disconnecting,
        Failed,
        Retrying
    }


    public enum FailureState
    {
        /// <summary>
        /// Value 0, so an unset FailureState reads as None.
        /// </summary>
        None, 
        MissingComponentError,
        CredentialsValidationError, 
        VNCMutexError,
        VNCMiscError,
        VNCNotFoundError, 
        JingleInvalidCredsError,
        JingleTimeoutError, 
        JinglePingTimoutError,
        JingleNetworkError,
        JingleMiscError 
    }

    public enum ConnectionTarget
    {
        SignedOut,
        SignedIn
    }

    public interface IConnectionManager
    {
        void setFormDelegate(IConnectForm del);
        void setSettingsFormDelegate(IVNCServerStatusDisplay del);
        void setLoggerDelegate(ILogger del);
        void setAppPollerDelegate( IAppPoller del );

        void userRequestedStateChange(); 
        void disconnect();
        ConnectionState getConnectionState();
        FailureState getFailureState();
    }
}
