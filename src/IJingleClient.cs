/*
 * Pairs a client interface for login and tunnel listening with the callback interface it is given
 * through setDelegate. GetLoginState and GetError return plain ints rather than the
 * ConnectionState or FailureState enums, so callers read login state and errors by polling these
 * methods.
 */
namespace alvoLin
{
    public interface IJingleClientDelegate
    {
        void OnLoginStateChange();
        void OnJingleListenerStopped();
        void OnLocalListening(int success);
        void OnLog(string txt);
        void OnRemoteStatusChange(string jid, bool isEncrypted);
        void OnTunnelAccepted(string jid);
        void OnTunnelClosed();
        void OnWolRequest(string hostMacAddress);
    }

    public interface IJingleClient
    {
        void setDelegate( IJingleClientDelegate del ); 
        void Login(string hostname, string uniqueID, string username, string password, string connectionMethod, bool automanage);
        int GetLoginState();

        int GetError();

        string GetJidStr();

        void ListenForJingleTunnelAndConnectLocally(string ip, int port);
        bool IsLoggedIn();

        void SetLoginTarget(int nt);

    }
}
