namespace alvoLin
{
	using System;
	using System.Text;
	using System.Security.Cryptography;

	/// <summary>
	/// Encrypts settings text for the current user only, as Base64 so it can be stored as a
	/// registry string.
	/// </summary>
	public static class Cryptography
	{
		public static string EncryptString(string clearString)
		{
			byte[] encrypted = ProtectedData.Protect(Encoding.UTF8.GetBytes(clearString), null, DataProtectionScope.CurrentUser);
			return Convert.ToBase64String(encrypted);
		}

		public static string DecryptString(string encryptedString)
		{
			byte[] clear = ProtectedData.Unprotect(Convert.FromBase64String(encryptedString), null, DataProtectionScope.CurrentUser);
			return Encoding.UTF8.GetString(clear);
		}
	}
}
