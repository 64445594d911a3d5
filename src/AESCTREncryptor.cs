/*
 * Produces an AES-128 counter-mode keystream and XORs it over data. The 8-byte nonce fills the
 * first half of the 16-byte counter block, and the last 8 bytes start at zero. Each refill
 * encrypts the counter block as one raw ECB block, queues the 16 output bytes and then advances
 * the counter. Because the step is a plain XOR, the same runCipher call both encrypts and
 * decrypts. Keystream position carries over between calls, so both sides must process the same
 * bytes in the same order.
 */
namespace alvoLin
{
	using System;
	using System.Security.Cryptography;
	using System.Collections.Generic;

	internal class AESCTREncryptor
	{
		private static short blockSizeInBytes = 16;
		private static short blockSizeInBits = 128;
		private ICryptoTransform aesEncryptor;
		
		public byte [] ivec = new byte[blockSizeInBytes];
		private Queue<byte> ebuffer = new Queue<byte>();

		public AESCTREncryptor(byte[] keyIn, byte[] nonceIn)
		{
			if (keyIn.Length != blockSizeInBytes)
				throw new CryptographicException("Only 128 bit keys supported");
			
			if (nonceIn.Length != blockSizeInBytes/2)
				throw new CryptographicException("Only 64 bit nonces supported");
			
			Array.Copy(nonceIn, 0, ivec, 0, nonceIn.Length);
			
			AesManaged aesProvider = new AesManaged();
			aesProvider.KeySize = blockSizeInBits;
			// ECB with no padding turns the transform into single-block AES, which is the building
			// block counter mode needs.
			aesProvider.Mode = CipherMode.ECB;
			aesProvider.Padding = PaddingMode.None;
			aesProvider.Key = keyIn;
			aesEncryptor = aesProvider.CreateEncryptor();
		}
		
		public byte[] runCipher(byte[] inStream)
		{
			int length = inStream.Length;
			byte[] returnStream = new byte[length];
			
			for (int i = 0 ; i < length ; i++)
			{
				returnStream[i] = (byte)(inStream[i] ^ getCipherByte());
			}
			
			return returnStream;
		}
		
		private byte getCipherByte()
		{
			byte retbyte;
			
			lock (ebuffer)
			{
				if (ebuffer.Count == 0)
					runAES();
				
				retbyte = ebuffer.Dequeue();
			}
			
			return retbyte;
		}
		
		private void runAES()
		{
			byte[] ret = new byte[blockSizeInBytes];
			
			aesEncryptor.TransformBlock(ivec, 0, blockSizeInBytes, ret, 0);
			
			ebuffer = new Queue<byte>(ret);
			
			incCounter();
		}
		
		private void incCounter()
		{
			lock (ivec)
			{
				// Big-endian increment over the low 8 bytes only, with carry: ...00 FF becomes
				// ...01 00. If all 8 bytes are 0xFF, they wrap to zero without touching the nonce
				// half.
				for (int i = blockSizeInBytes-1 ; i >= blockSizeInBytes/2 ; i--)
				{
					ivec[i]++;
					
					if (ivec[i] != 0)
						break;
				}
			}
		}
	}
}
