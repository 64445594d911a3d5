/*
 * Holds the string keys, connection and OS labels, and the enums for the Jingle sign-in layer.
 * Each key constant's value equals its own name, spelling included, so renaming the value changes
 * the key that other peers see.
 */
namespace alvoLin
{
	public class JingleConstants {

		public const string JingleKVHostname = "JingleKVHostname";
		public const string JingleKVResourceID = "JingleKVResourceID";
		public const string JingleKVUsername = "JingleKVUsername";
		public const string JingleKVPassword = "JingleKVPassword";
		public const string JingleKVServiceName = "JingleKVServiceName";
		public const string JingleKVIsServer = "JingleKVIsServer";
		public const string JingleKVIsClient = "JingleKVIsClient";
		public const string JingleKVOSTyype = "JingleKVOSTyype";
		public const string JingleKVAppName = "JingleKVAppName";
		public const string JingleKVVersion = "JingleKVVersion";
		public const string JingleKVSSHEnabled = "JingleKVSSHEnabled";
		public const string JingleKVSSHUsername = "JingleKVSSHUsername";
		public const string JingleKVSSHTunnelPort = "JingleKVSSHTunnelPort";
		public const string JingleKVConnectionType = "JingleKVConnectionType";
		public const string JingleKVAutoManageVNCPwd = "JingleKVAutoManageVNCPwd";
		public const string JingleKVEncryptionEnabled = "JingleKVEncryptionEnabled";
		public const string JingleKVWOLHostMac = "JingleKVWOLHostMac";
		public const string JingleKVWOLRouterMac = "JingleKVWOLRouterMac";
		public const string JingleConnectionHTTP = "JingleConnectionHTTP";
		public const string JingleConnectionHTTPS = "JingleConnectionHTTPS";
		public const string JingleConnectionXMPP = "JingleConnectionXMPP";
		public const string JingleOSiPhone = "IPHONE";
		public const string JingleOSMac = "MAC";
		public const string JingleOSWindows = "WINDOWS";

		/// <summary>
		/// Values are implicit and start at 0: SignedOut=0, SignedIn=1, SigningIn=2, SigningOut=3,
		/// SignedOutAndReconnecting=4. Inserting a member shifts every later number.
		/// </summary>
		public enum JingleLoginState
		{
			JingleLoginStateSignedOut = 0, 
			JingleLoginStateSignedIn,
			JingleLoginStateSigningIn,
			JingleLoginStateSigningOut,
			JingleLoginStateSignedOutAndReconnecting
		}

		/// <summary>
		/// SignedOut=0, SignedIn=1, SignedInForever=2. If these are ever stored or compared as
		/// integers, the order must stay fixed.
		/// </summary>
		public enum JingleLoginTarget
		{
			JingleLoginTargetSignedOut = 0, 
			JingleLoginTargetSignedIn, 
			JingleLoginTargetSignedInForever
		}

		/// <summary>
		/// Numbered in declaration order from JingleErrorNone=0 through
		/// JingleErrorSignInTimeout=19, with the ERROR_ members taking 1 to 12. Adding a member in
		/// the middle renumbers all the members after it.
		/// </summary>
		public enum JingleError
		{
			JingleErrorNone = 0,
			ERROR_XML,
			ERROR_STREAM,
			ERROR_VERSION,
			ERROR_UNAUTHORIZED,
			ERROR_TLS,
			ERROR_AUTH,
			ERROR_BIND,
			ERROR_CONNECTION_CLOSED,
			ERROR_DOCUMENT_CLOSED,
			ERROR_SOCKET,
			ERROR_NETWORK_TIMEOUT,
			ERROR_MISSING_USERNAME,
			JingleErrorInvalidCredentials,
			JingleErrorConnectionTimedOut,
			JingleErrorPingTimedOut,
			JingleErrorNetworkError,
			JingleErrorDisconnected,
			JingleErrorSignedInElsewhere,
			JingleErrorSignInTimeout
		}
	}
}
