/*
 * Keeps the user's settings in memory and moves them to and from the registry through
 * OptionsSerializer. The constructor sets defaults, generates an ID and reads a marketing ID, then
 * calls loadOptions, which overwrites fields only when stored settings exist. saveOptions writes
 * the fields back, encrypting the VNC password and, when remembering is on, the account password.
 * Autostart is the exception: it is never cached and goes straight to the registry on each access.
 */
namespace alvoLin
{
	using System;
	using System.Text;
	using System.Security.Cryptography;
	using System.Windows.Forms;

	public class OptionsManager : IOptionsManager
	{
		/// <summary>
		/// Registry value names. They must stay the same for settings saved earlier to load.
		/// </summary>
		private static readonly string kUsernameKey = "Username";
		private static readonly string kPasswordKey = "Password";
		private static readonly string kIsOnlyLocalAccess = "IsOnlyLocalAccess";
		private static readonly string kShouldSkipLocalPortSearch = "ShouldSkipLocalPortSearch";
		private static readonly string kShouldRememberPassword = "ShouldRememberPassword";
		private static readonly string kEncryptionKey = "EncryptionEnabled";
		private static readonly string kSSHEnabledKey = "SSHEnabled";
		private static readonly string kServiceKey = "ServiceEnabled";
		private static readonly string kUpdateKey = "UpdateEnabled";
		private static readonly string kVNCPortKey = "VNCPort";
		private static readonly string kSSHPortKey = "SSHPort";
		private static readonly string kUniqueID = "UniqueID";
		private static readonly string kAutoManageVNCPassword = "AutoManageVNCPassword";
		private static readonly string kShouldRunVNCServer = "ShouldRunVNCServer";
		private static readonly string kVNCPassword = "VNCPassword";
		private static readonly string kUseAnyPortForVNCRun = "UseAnyPortForVNCRun";
		private static readonly string kRunPort = "RunVNCPort";
		private static readonly string kGoogleConnectionMethod = "GoogleConnectionMethod";
		private static readonly string kAnalyticsEnabled = "AnalyticsEnabled";
		private static readonly string kKeepRunning = "KeepRunning";
		private static readonly string kMarketingID = "MarketingId";
		private static readonly string kFirstLogin = "FirstLogin";
		private static readonly string kFirstConnect = "FirstConnect";

		/// <summary>
		/// Default VNC password assigned in the constructor. A stored VNC password value replaces
		/// it on load.
		/// </summary>
		public const string kDummyVNCPassword = "dummyvnc";

		#region Public Accessors
		private string username_;
		public string username
		{
			get { return username_; }
			set { username_ = value; }
		}

		private string password_;
		public string password
		{
			get { return password_; }
			set { password_ = value; }
		}

		private bool shouldRememberPassword_;
		public bool shouldRememberPassword
		{
			get { return shouldRememberPassword_; }
			set { shouldRememberPassword_ = value; }
		}

		/// <summary>
		/// Set to true only when loadOptions finds no stored settings. saveOptions clears it, and
		/// it has no public setter.
		/// </summary>
		private bool firstRun_;
		public bool firstRun
		{
			get { return firstRun_; }
		}

		private bool keepRunning_;
		public bool keepRunning
		{
			get { return keepRunning_; }
			set { keepRunning_ = value; }
		}
		
		/// <summary>
		/// Not stored in a field. Each get reads the Run entry and each set writes it at once,
		/// independent of saveOptions.
		/// </summary>
		public bool isAutoStart
		{
			get 
			{
				return optionsSerializer.isSetToAutoStart(); 
			}
			set 
			{ 
				optionsSerializer.setAutoStart(value); 
			}
		}

		private bool isOnlyLocalAccess_;
		public bool isOnlyLocalAccess
		{
			get { return isOnlyLocalAccess_; }
			set { isOnlyLocalAccess_ = value; }
		}

		private bool isServiceEnabled_;
		public bool isServiceEnabled
		{
			get { return isServiceEnabled_; }
			set { isServiceEnabled_ = value; }
		}

		private bool isUpdateEnabled_;
		public bool isUpdateEnabled
		{
			get { return isUpdateEnabled_; }
			set { isUpdateEnabled_ = value; }
		}

		private bool shouldSkipLocalPortSearch_;
		public bool shouldSkipLocalPortSearch
		{
			get { return shouldSkipLocalPortSearch_; }
			set { shouldSkipLocalPortSearch_ = value; }
		}

		private int vncSearchPort_;
		public int vncSearchPort
		{
			get{ return vncSearchPort_; }
			set{ vncSearchPort_ = value; }
		}

		private bool autoManageVNCPassword_;
		public bool autoManageVNCPassword
		{
			get{ return autoManageVNCPassword_; } 
			set{ autoManageVNCPassword_ = value; }
		}

		private bool shouldRunVNCServer_;
		public bool shouldRunVNCServer
		{
			get{ return shouldRunVNCServer_; }
			set{ shouldRunVNCServer_ = value; }
		}

		private int runPort_;
		public int runPort
		{
			get{ return runPort_; }
			set{ runPort_ = value; }
		}

		/// <summary>
		/// HTTPS=0, HTTP=1, XMPP=2. The integer is what gets saved, so reordering these would
		/// change what old saved values mean.
		/// </summary>
		public enum GoogleConnectionMethod
		{
			HTTPS, HTTP, XMPP
		}
		public GoogleConnectionMethod googleConnectionMethod_;

		/// <summary>
		/// This integer view exists for the serializer. The setter casts without a range check, so
		/// a stored 7 becomes an enum value that matches no named member.
		/// </summary>
		public int googleConnectionMethod
		{
			get{ return (int)googleConnectionMethod_; }
			set{ googleConnectionMethod_ = (GoogleConnectionMethod)value; }
		}

		private string vncPassword_;
		public string vncPassword
		{
			get{ return vncPassword_; }
			set{ vncPassword_ = value; }
		}

		/// <summary>
		/// This is a plain field because loadOptions passes it by ref, and C# cannot pass a
		/// property by ref. For the same reason the other settings are loaded through their backing
		/// fields.
		/// </summary>
		public bool useAnyPortForVNCRun;

		/// <summary>
		/// Null survives a load when no stored value exists, and saveOptions writes nothing while
		/// it is null.
		/// </summary>
		private bool? analyticsEnabled_;
		public bool? analyticsEnabled
		{
			get{ return analyticsEnabled_; }
			set{ analyticsEnabled_ = value; }
		}

		/// <summary>
		/// A fresh value from getUniqueString is replaced by the stored one when present.
		/// saveOptions persists it, so the ID stays fixed after the first save.
		/// </summary>
		private string uniqueID_;
		public string uniqueID
		{
			get{ return uniqueID_; }
		}

		/// <summary>
		/// Read from the registry once at construction and never saved by this class.
		/// </summary>
		private string marketingID_;
		public string marketingID
		{
			get{ return marketingID_; }
		}

		private bool firstLogin_;
		public bool firstLogin
		{
			get{ return firstLogin_; } 
			set{ firstLogin_ = value; }
		}

		private bool firstConnect_;
		public bool firstConnect
		{
			get{ return firstConnect_; }
			set{ firstConnect_ = value; }
		}

		#endregion

		public OptionsSerializer optionsSerializer;

		/// <summary>
		/// Hashes the long date text plus the tick count with MD5 over UTF-8. BitConverter renders
		/// the hash as "0F-A3-..." and removing the dashes leaves 32 uppercase hex characters. The
		/// first 8 characters, which are 4 hash bytes, are returned. Two calls within the same tick
		/// return the same value.
		/// </summary>
		public string getUniqueString()
		{
			string resultUniqueID = string.Empty;
			DateTime now = DateTime.Now;
			resultUniqueID = now.ToLongDateString() + now.Ticks;

			UTF8Encoding encoder = new UTF8Encoding();
			MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();
			byte[] hashedDataBytes = md5Hasher.ComputeHash(encoder.GetBytes(resultUniqueID));
			resultUniqueID = BitConverter.ToString(hashedDataBytes).Replace("-", "");

			return resultUniqueID.Substring(0, 8);
		}

		/// <summary>
		/// Defaults are set before loadOptions, so they only last where loading leaves a field
		/// untouched. With stored settings present, some missing keys are forced to false or ""
		/// instead of keeping these defaults.
		/// </summary>
		public OptionsManager()
		{
			optionsSerializer = new OptionsSerializer();

			username = password = "";
			shouldRememberPassword = true;
			isServiceEnabled = false;
			isUpdateEnabled = true;
			// Port 5900, taken from Service.
			vncSearchPort = Service.getPortForServiceType(ServiceType.ServiceTypeVNC);
			autoManageVNCPassword = true;
			vncPassword = kDummyVNCPassword;
			shouldRunVNCServer = true;

			googleConnectionMethod_ = GoogleConnectionMethod.HTTPS;

			analyticsEnabled_ = null;
			firstRun_ = false;
			firstLogin_ = false;
			firstConnect_ = false;

			keepRunning_ = true;

			useAnyPortForVNCRun = true;
			runPort = Service.getPortForServiceType(ServiceType.ServiceTypeVNC);
			// Computed on every construction, even when a stored ID will replace it a moment
			// later.
			uniqueID_ = getUniqueString();
			marketingID_ = MarketingID();

			loadOptions();
		}

		public void loadOptions()
		{
			// The username value acts as the marker for stored settings. If it is absent, every
			// other stored key is ignored, even ones that exist.
			if (optionsSerializer.objectForKey(kUsernameKey) != null)
			{
				optionsSerializer.loadStringForKey(ref username_, kUsernameKey);
				// A missing or empty stored value gives "" without decrypting. This matches
				// saveOptions, which writes "" when the password is not remembered.
				optionsSerializer.loadUnencryptedStringForKey(ref password_, kPasswordKey);
				optionsSerializer.loadBoolForKey(ref isOnlyLocalAccess_, kIsOnlyLocalAccess);
				optionsSerializer.loadBoolForKey(ref shouldSkipLocalPortSearch_, kShouldSkipLocalPortSearch);
				optionsSerializer.loadBoolForKey(ref shouldRememberPassword_, kShouldRememberPassword);
				optionsSerializer.loadBoolForKey(ref isServiceEnabled_, kServiceKey);
				optionsSerializer.loadBoolForKey(ref isUpdateEnabled_, kUpdateKey);
				optionsSerializer.loadIntForKey(ref vncSearchPort_, kVNCPortKey);
				optionsSerializer.loadStringForKey(ref uniqueID_, kUniqueID);

				if (optionsSerializer.objectForKey(kAutoManageVNCPassword) != null)
				{
					optionsSerializer.loadBoolForKey(ref autoManageVNCPassword_, kAutoManageVNCPassword);
				}
				else
				{
					// With stored settings but no value for this key, the result is false rather
					// than the constructor's true. The two checks below work the same way.
					autoManageVNCPassword = false;
				}
				
				if (optionsSerializer.objectForKey(kShouldRunVNCServer) != null)
				{
					optionsSerializer.loadBoolForKey(ref shouldRunVNCServer_, kShouldRunVNCServer);
				}
				else
				{
					shouldRunVNCServer_ = false;
				}
				
				if (optionsSerializer.objectForKey(kKeepRunning) != null)
				{
					optionsSerializer.loadBoolForKey(ref keepRunning_, kKeepRunning);
				}
				else
				{
					keepRunning_= false;
				}

				// A missing value gives "" here, not the default VNC password, because the
				// unencrypted loader resets the target to "".
				optionsSerializer.loadUnencryptedStringForKey(ref vncPassword_, kVNCPassword);
				optionsSerializer.loadBoolForKey(ref useAnyPortForVNCRun, kUseAnyPortForVNCRun);
				optionsSerializer.loadIntForKey(ref runPort_, kRunPort);
				optionsSerializer.loadNullableBoolForKey(ref analyticsEnabled_, kAnalyticsEnabled);
				
				// Starts at HTTPS so a missing key still gives a defined method.
				int googleConnMethod = (int)GoogleConnectionMethod.HTTPS;
				optionsSerializer.loadIntForKey(ref googleConnMethod, kGoogleConnectionMethod);
				// Assigned through the int setter, which casts the loaded number into the enum
				// without validation.
				googleConnectionMethod = googleConnMethod;

				if (optionsSerializer.objectForKey(kFirstLogin) != null)
				{
					optionsSerializer.loadBoolForKey(ref firstLogin_, kFirstLogin);
				}
				else
				{
					// With stored settings but no flag saved, the login is still treated as a
					// first one. firstConnect below follows the same rule.
					firstLogin_ = true;
				}
				
				if (optionsSerializer.objectForKey(kFirstConnect) != null)
				{
					optionsSerializer.loadBoolForKey(ref firstConnect_, kFirstConnect);
				}
				else
				{
					firstConnect_ = true;
				}
			}
			else
			{
				// No stored settings: all three first-time flags are raised, and every other field
				// keeps its constructor default.
				firstRun_ = true;
				firstLogin_ = true;
				firstConnect_ = true;
			}
		}

		/// <summary>
		/// Looks under HKLM first and falls back to the same subkey under HKCU. It returns "" when
		/// neither holds the value, and otherwise the value's ToString text.
		/// </summary>
		private string MarketingID() 
		{
			Microsoft.Win32.RegistryKey registryKey;
			
			if ((registryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\alvoLin")) == null)
				return MarketingIDCU();
			
			object obj = registryKey.GetValue(kMarketingID);
			registryKey.Close();
			
			if (obj == null)
				return MarketingIDCU();
			
			return obj.ToString();
		}
		
		private string MarketingIDCU() 
		{
			Microsoft.Win32.RegistryKey registryKey;
			
			if ((registryKey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(@"Software\alvoLin")) == null)
				return "";
			
			object obj = registryKey.GetValue(kMarketingID);
			registryKey.Close();
			
			if (obj == null)
				return "";
			
			return obj.ToString();
		}

		/// <summary>
		/// Cuts the name at the first backslash, so "PC\X" becomes "PC". A name without a backslash
		/// is returned unchanged.
		/// </summary>
		public string getHostName()
		{
			string hostname = SystemInformation.ComputerName;

			if (hostname.IndexOf ("\\") >= 0) 
			{
				hostname = hostname.Substring (0, hostname.IndexOf ("\\"));
			}
			
			return hostname;
		}

		/// <summary>
		/// Writing the username value makes the next loadOptions take the stored-settings branch.
		/// The null analytics value is skipped, so any earlier stored value stays.
		/// </summary>
		public void saveOptions()
		{
			optionsSerializer.saveBoolForKey(isOnlyLocalAccess, kIsOnlyLocalAccess);
			optionsSerializer.saveBoolForKey(shouldSkipLocalPortSearch, kShouldSkipLocalPortSearch);
			optionsSerializer.saveBoolForKey(shouldRememberPassword, kShouldRememberPassword);
			optionsSerializer.saveBoolForKey(isServiceEnabled, kServiceKey);
			optionsSerializer.saveBoolForKey(isUpdateEnabled, kUpdateKey);
			optionsSerializer.saveStringForKey(username, kUsernameKey);
			optionsSerializer.saveIntForKey(vncSearchPort, kVNCPortKey);
			optionsSerializer.saveStringForKey(uniqueID, kUniqueID);

			optionsSerializer.saveBoolForKey(autoManageVNCPassword, kAutoManageVNCPassword);
			optionsSerializer.saveBoolForKey(shouldRunVNCServer, kShouldRunVNCServer);
			// Saved encrypted, matching the decrypting loader in loadOptions.
			optionsSerializer.saveEncryptedStringForKey(vncPassword, kVNCPassword);
			optionsSerializer.saveBoolForKey(useAnyPortForVNCRun, kUseAnyPortForVNCRun);
			optionsSerializer.saveIntForKey(runPort, kRunPort);
			
			optionsSerializer.saveIntForKey(googleConnectionMethod, kGoogleConnectionMethod);
			optionsSerializer.saveBoolForKey(keepRunning, kKeepRunning);
			optionsSerializer.saveBoolForKey(firstLogin_, kFirstLogin);
			optionsSerializer.saveBoolForKey(firstConnect_, kFirstConnect);

			optionsSerializer.saveNullableBoolForKey(analyticsEnabled_, kAnalyticsEnabled);

			// The password is stored encrypted only when it is to be remembered. Otherwise ""
			// overwrites any earlier password, and loading maps that back to "".
			if (shouldRememberPassword)
			{
				optionsSerializer.saveEncryptedStringForKey(password, kPasswordKey);
			}
			else
			{
				optionsSerializer.saveStringForKey("", kPasswordKey);
			}

			// Cleared last, so firstRun reads false for the rest of the session once a save has
			// run.
			firstRun_ = false;
		}
	}
}
