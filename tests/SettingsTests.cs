namespace alvoLin.Tests
{
	using System.Reflection;
	using System.Text.RegularExpressions;
	using Microsoft.Win32;
	using Xunit;

	/// <summary>
	/// Settings, autostart and identity, against the real registry. Each test clears its keys first.
	/// </summary>
	public class SettingsTests
	{
		private const string settingsPath = @"Software\alvoLin\alvoLinConnect\";
		private const string runPath = @"Software\Microsoft\Windows\CurrentVersion\Run";

		/// <summary>
		/// Mono keeps a deleted key open in its cache, and one cache entry per path as written, so
		/// the values are cleared, not the keys, through the path the library uses.
		/// </summary>
		private static void clear(RegistryKey root, string path)
		{
			RegistryKey key = root.CreateSubKey(path);
			foreach (string name in key.GetValueNames())
				key.DeleteValue(name);
		}

		public SettingsTests()
		{
			clear(Registry.CurrentUser, settingsPath);
			clear(Registry.CurrentUser, @"Software\alvoLin");
		}

		private static object stored(string key)
		{
			return Registry.CurrentUser.OpenSubKey(settingsPath).GetValue(key);
		}

		[Fact]
		public void SavedSettingsLoadBackAndPasswordsAreStoredEncrypted()
		{
			OptionsManager first = new OptionsManager();
			Assert.True(first.firstRun && first.firstLogin && first.firstConnect);

			first.username = "alice";
			first.password = "secret";
			first.vncPassword = "vncsecret";
			first.vncSearchPort = 5901;
			first.isServiceEnabled = true;
			first.saveOptions();

			Assert.NotEqual("secret", stored("Password"));
			Assert.NotEqual("vncsecret", stored("VNCPassword"));

			OptionsManager second = new OptionsManager();
			Assert.False(second.firstRun);
			Assert.Equal("alice", second.username);
			Assert.Equal("secret", second.password);
			Assert.Equal("vncsecret", second.vncPassword);
			Assert.Equal(5901, second.vncSearchPort);
			Assert.True(second.isServiceEnabled);
			Assert.Equal(first.uniqueID, second.uniqueID);
		}

		[Fact]
		public void PasswordNotRememberedComesBackEmpty()
		{
			OptionsManager options = new OptionsManager();
			options.password = "secret";
			options.shouldRememberPassword = false;
			options.saveOptions();

			Assert.Equal("", new OptionsManager().password);
		}

		[Fact]
		public void ValuesMissingFromOlderSettingsLoadAsFalse()
		{
			new OptionsManager().saveOptions();
			RegistryKey key = Registry.CurrentUser.OpenSubKey(settingsPath, true);
			key.DeleteValue("AutoManageVNCPassword");
			key.DeleteValue("ShouldRunVNCServer");
			key.DeleteValue("KeepRunning");

			OptionsManager options = new OptionsManager();
			Assert.False(options.autoManageVNCPassword);
			Assert.False(options.shouldRunVNCServer);
			Assert.False(options.keepRunning);
		}

		/// <summary>
		/// Read through a new key each time: under Mono a key held open misses what is written
		/// through another key for the same path once that one is closed.
		/// </summary>
		private static object runEntry(string name)
		{
			return Registry.CurrentUser.OpenSubKey(runPath).GetValue(name);
		}

		[Fact]
		public void AutoStartWritesAndRemovesTheRunEntry()
		{
			string name = Assembly.GetEntryAssembly().GetName().Name;
			Registry.CurrentUser.CreateSubKey(runPath).DeleteValue(name, false);
			OptionsManager options = new OptionsManager();

			options.isAutoStart = true;
			Assert.True(options.isAutoStart);
			Assert.Equal("\"" + System.Windows.Forms.Application.ExecutablePath + "\" -autostart", runEntry(name));

			options.isAutoStart = false;
			Assert.False(options.isAutoStart);
			Assert.Null(runEntry(name));
		}

		[Fact]
		public void IdentityHasHostNameUniqueIDAndMarketingID()
		{
			clear(Registry.LocalMachine, @"Software\alvoLin");
			Registry.CurrentUser.CreateSubKey(@"Software\alvoLin").SetValue("MarketingId", "campaign7");
			OptionsManager options = new OptionsManager();

			Assert.NotEqual("", options.getHostName());
			Assert.Matches(new Regex("^[0-9A-F]{8}$"), options.uniqueID);
			Assert.Equal("campaign7", options.marketingID);
		}
	}
}
