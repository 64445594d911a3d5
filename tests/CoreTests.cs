/*
 * Checks the library's helpers separately: the FormLogger line format and its use from many
 * threads, the shared AppMetadataManager against the entry assembly, the fixed port and DNS-SD
 * name tables of Service, and AESCTREncryptor against a counter-mode keystream built by hand from
 * ECB. The tests share no state apart from the static key and nonce.
 */
namespace alvoLin.Tests
{
	using System;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Security.Cryptography;
	using System.Text;
	using System.Text.RegularExpressions;
	using System.Threading.Tasks;
	using Xunit;

	public class CoreTests
	{
		[Fact]
		public void LogKeepsTimestampedLinesAndSavesThem()
		{
			FormLogger logger = new FormLogger();
			logger.Log("first");
			logger.Log("second");
			string file = Path.GetTempFileName();
			logger.SaveLog(file);

			// SaveLog ends each line with CRLF; empty entries are dropped so a trailing newline
			// does not count as a line.
			string[] saved = File.ReadAllText(file).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal(2, saved.Length);
			Assert.Matches(new Regex(@"^\[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\]: first$"), saved[0]);
			Assert.EndsWith("]: second", saved[1]);

			// Discovery probes log from their own threads at about the same time.
			FormLogger shared = new FormLogger();
			// Two thousand parallel calls; a lost or merged line would leave fewer than 2000 lines
			// in the file.
			Parallel.For(0, 2000, i => shared.Log("probe " + i));
			shared.SaveLog(file);
			Assert.Equal(2000, File.ReadAllLines(file).Length);
		}

		[Fact]
		public void AppMetadataDescribesTheEntryAssembly()
		{
			AppMetadataManager metadata = AppMetadataManager.sharedAppMetadataManager;
			AssemblyName entry = Assembly.GetEntryAssembly().GetName();

			Assert.Same(metadata, AppMetadataManager.sharedAppMetadataManager);
			Assert.Equal(entry.Name, metadata.appBinaryName);
			Assert.Equal("com.alvolin.connect.win", metadata.applicationId);
			Assert.Equal(entry.Version.ToString(3), metadata.version);
			Assert.Equal(((AssemblyTitleAttribute)Attribute.GetCustomAttribute(Assembly.GetEntryAssembly(), typeof(AssemblyTitleAttribute))).Title, metadata.appName);
		}

		[Fact]
		public void ServiceTypesHavePortsAndDNSSDNames()
		{
			Assert.Equal(22, Service.getPortForServiceType(ServiceType.ServiceTypeSSH));
			Assert.Equal(5900, Service.getPortForServiceType(ServiceType.ServiceTypeVNC));
			Assert.Equal(-1, Service.getPortForServiceType(ServiceType.ServiceTypealvoLin));
			Assert.Equal("_ssh._tcp", Service.getBonjourNameForServiceType(ServiceType.ServiceTypeSSH));
			Assert.Equal("_alvolin._tcp", Service.getBonjourNameForServiceType(ServiceType.ServiceTypealvoLin));
			Service vnc = new Service();
			vnc.serviceType = ServiceType.ServiceTypeVNC;
			Assert.Equal("_rfb._tcp", vnc.bonjourServiceName);
		}

		/// <summary>
		/// Sixteen bytes, the only key size the cipher accepts (see the size test below).
		/// </summary>
		private static readonly byte[] key = Encoding.ASCII.GetBytes("0123456789abcdef");
		/// <summary>
		/// Eight bytes, filling the first half of every counter block.
		/// </summary>
		private static readonly byte[] nonce = Encoding.ASCII.GetBytes("nonce-64");

		[Fact]
		public void CipherIsAESCounterModeAndTurnsBackInAnyChunking()
		{
			byte[] clear = new byte[40];
			byte[] encrypted = new AESCTREncryptor(key, nonce).runCipher(clear);

			AesManaged aes = new AesManaged();
			aes.Mode = CipherMode.ECB;
			aes.Padding = PaddingMode.None;
			aes.Key = key;
			// Forty bytes need three 16-byte blocks, hence 48 counter bytes: each block is the
			// nonce, then zeros, then the block index in the last byte, e.g. block 2 ends in ...00
			// 02.
			byte[] counters = new byte[48];
			for (int block = 0; block < 3; block++)
			{
				Array.Copy(nonce, 0, counters, block * 16, 8);
				counters[block * 16 + 15] = (byte)block;
			}
			// Encrypting the counters in ECB without padding gives the keystream; since the clear
			// bytes are all zero, the ciphertext must equal its first 40 bytes.
			byte[] keystream = aes.CreateEncryptor().TransformFinalBlock(counters, 0, 48);
			Assert.Equal(new ArraySegment<byte>(keystream, 0, 40), encrypted);

			AESCTREncryptor decryptor = new AESCTREncryptor(key, nonce);
			byte[] head = decryptor.runCipher(new ArraySegment<byte>(encrypted, 0, 5).ToArray());
			// The second call starts at byte 5 inside block 0, so it passes only if the encryptor
			// keeps its counter and keystream position between calls.
			byte[] tail = decryptor.runCipher(new ArraySegment<byte>(encrypted, 5, 35).ToArray());
			Assert.Equal(clear, head.Concat(tail));
		}

		[Fact]
		public void CipherRefusesOtherKeyAndNonceSizes()
		{
			// A 32-byte key is refused even though AES allows it, and so is a 16-byte nonce.
			Assert.Throws<CryptographicException>(() => new AESCTREncryptor(new byte[32], nonce));
			Assert.Throws<CryptographicException>(() => new AESCTREncryptor(key, new byte[16]));
		}
	}
}
