/*
 * Wraps the registry in one-value operations: each read or write opens the settings subkey,
 * touches one value and closes it again. Load methods take a ref target and leave it unchanged
 * when the value is missing, so callers pre-set defaults. Values are read back through ToString
 * and then parsed. Autostart works on a separate Run key, using the entry assembly name as the
 * value name.
 */
using Microsoft.Win32;

namespace alvoLin
{
	/// <summary>
	/// Reads and writes settings under HKCU\Software\alvoLin\alvoLinConnect, and the Run entry for
	/// autostart.
	/// </summary>
	public class OptionsSerializer
	{
		private const string registryPath = @"Software\alvoLin\alvoLinConnect\";
		private const string windowsRK = @"Software\Microsoft\Windows\CurrentVersion\Run";
		private RegistryKey rootKey;

		public OptionsSerializer()
		{
			rootKey = Registry.CurrentUser;
		}

		/// <summary>
		/// Returns null both when the settings subkey is missing and when the value is missing, so
		/// callers cannot tell the two cases apart.
		/// </summary>
		public object objectForKey(string key)
		{
			RegistryKey optionsKey = rootKey.OpenSubKey(registryPath);

			if (optionsKey == null)
			{
				return null;
			}
			else
			{
				object value = optionsKey.GetValue(key);
				optionsKey.Close();
				return value;
			}
		}

		public void loadBoolForKey(ref bool b, string key)
		{
			object obj = objectForKey(key);

			if (obj != null)
			{
				// bool.Parse accepts "True" or "False" in any case, which is the text a saved bool
				// reads back as. Any other text throws FormatException.
				b = bool.Parse(obj.ToString());
			}
		}

		public void loadNullableBoolForKey(ref bool? b, string key)
		{
			object obj = objectForKey(key);

			if (obj != null)
			{
				b = bool.Parse(obj.ToString());
			}
		}

		public void loadIntForKey(ref int num, string key)
		{
			object obj = objectForKey(key);
			
			if (obj != null)
			{
				// int.Parse throws FormatException on non-numeric text and OverflowException
				// outside the Int32 range.
				num = int.Parse(obj.ToString());
			}
		}

		public void loadStringForKey(ref string str, string key)
		{
			object obj = objectForKey(key);
			
			if (obj != null)
			{
				str = obj.ToString();
			}
		}

		public void loadUnencryptedStringForKey(ref string str, string key)
		{
			string encryptedString = "";
			this.loadStringForKey(ref encryptedString, key);
			
			// A missing or empty value skips decryption and yields "".
			if (encryptedString == "")
			{
				str = "";
			}
			else
			{
				str = Cryptography.DecryptString(encryptedString);
			}
		}

		public void saveEncryptedStringForKey(string clearString, string key)
		{
			string encryptedString = Cryptography.EncryptString(clearString);

			this.saveStringForKey(encryptedString, key);
		}

		private void saveObjectForKey(object obj, string key)
		{
			// CreateSubKey creates the path if needed and opens it for writing, so the first save
			// works on a fresh profile.
			RegistryKey optionsKey = Registry.CurrentUser.CreateSubKey(registryPath);

			optionsKey.SetValue(key, obj);
			optionsKey.Close();
		}

		public void saveBoolForKey(bool b, string key)
		{
			this.saveObjectForKey(b, key);
		}

		public void saveNullableBoolForKey(bool? b, string key)
		{
			// A null value writes nothing, leaving any earlier stored value in place.
			if (b != null)
			{
				this.saveObjectForKey(b, key);
			}
		}

		public void saveIntForKey(int num, string key)
		{
			this.saveObjectForKey(num, key);
		}

		public void saveStringForKey(string str, string key)
		{
			this.saveObjectForKey(str, key);
		}

		/// <summary>
		/// Checks the per-user Run key and falls back to the machine one only when the first cannot
		/// be opened. Any value under the binary name counts as enabled, whatever command it holds.
		/// </summary>
		public bool isSetToAutoStart()
		{
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(windowsRK);
			if (registryKey == null)
				registryKey = Registry.LocalMachine.OpenSubKey(windowsRK);

			object obj = registryKey.GetValue(AppMetadataManager.sharedAppMetadataManager.appBinaryName);
			registryKey.Close();
			
			if (obj == null)
			{
				return false;
			}
			else
			{
				return true;
			}
		}

		public void setAutoStart(bool isEnable)
		{
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(windowsRK, true);
			if (registryKey == null)
				registryKey = Registry.LocalMachine.OpenSubKey(windowsRK, true);

			if (isEnable)
			{
				// The quoted path survives spaces in the install folder. The -autostart argument
				// marks launches that came from login.
				string autoStartCommand = "\"" + System.Windows.Forms.Application.ExecutablePath + "\" -autostart";
				registryKey.SetValue(AppMetadataManager.sharedAppMetadataManager.appBinaryName, autoStartCommand);
			}
			else
			{
				if (registryKey.GetValue(AppMetadataManager.sharedAppMetadataManager.appBinaryName) != null)
				{
					// Passing false makes DeleteValue not throw when the value is already gone.
					registryKey.DeleteValue(AppMetadataManager.sharedAppMetadataManager.appBinaryName, false);
				}
			}

			registryKey.Close();
		}
	}
}
