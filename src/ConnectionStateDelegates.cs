/*
 * Declares delegate types whose signatures match the IJingleClientDelegate callbacks one for one,
 * so each callback can be passed around as its own delegate value.
 */
namespace alvoLin
{
    public delegate void OnLoginStateChangeDelegate();
    public delegate void OnJingleListenerStoppedDelegate();
    public delegate void OnLocalListeningDelegate(int success);
    public delegate void OnTunnelAcceptedDelegate( string jid );
    public delegate void OnTunnelClosedDelegate();
    public delegate void OnLogDelegate(string txt);
    public delegate void OnRemoteStatusChangeDelegate(string jid, bool isEncrypted);
    public delegate void OnWolRequestDelegate(string hostMacAddress);
}
