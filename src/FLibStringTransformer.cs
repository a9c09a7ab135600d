using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace FuncLib
{
	/// <summary>
	/// Holds one encryptor and one decryptor built from the same key and IV. Both live until
	/// Dispose, and after that Encrypt and Decrypt throw.
	/// </summary>
	public sealed class FLibStringTransformer : IDisposable
	{
		// We need to use two different transforms...
		private readonly ICryptoTransform m_decryptingTransform;
		private readonly ICryptoTransform m_encryptingTransform;
		private bool disposed;

		/// <summary>
		/// Constructor.
		/// </summary>
		public FLibStringTransformer()
		{
			// ASCII gives one byte per char, so the key string's length is the key size. Rijndael
			// accepts only 16, 24 or 32 bytes, and any other length makes setting Key throw.
			byte[] key = Encoding.ASCII.GetBytes("ENCRYPTION_KEY_PLACEHOLDER_32BYT");
			// The IV must be 16 bytes, one 128-bit block, so this string must stay 16 ASCII chars.
			byte[] iv = Encoding.ASCII.GetBytes("020348*+#1228*+0");

			// Only the algorithm object is disposed here. The transforms created from it are kept
			// and disposed in Dispose.
			using (SymmetricAlgorithm symetricAlg = new RijndaelManaged())
			{
				// These are the off-the-shelf settings. They actually make it more easy because we don't
				// need to store any special data to decrypt the passwords we obtain in the future.
				symetricAlg.Mode = CipherMode.CBC;
				// PKCS7 pads up to a multiple of 16 bytes. For example, 10 chars are 20 UTF-16
				// bytes, which become 32 bytes of ciphertext.
				symetricAlg.Padding = PaddingMode.PKCS7;

				// Set the key and iv values of our Rijndael encryption object.
				symetricAlg.Key = key;
				// Key and IV must be set before the Create calls below, which take the values in
				// effect at that moment.
				symetricAlg.IV = iv;

				// Create the encryptor and decryptor objects.
				m_encryptingTransform = symetricAlg.CreateEncryptor();
				m_decryptingTransform = symetricAlg.CreateDecryptor();
			}
		}

		/// <summary>
		/// Dispose.
		/// </summary>
		public void Dispose()
		{
			// We gotta make sure that we are protected from being disposed twice.
			if (!(disposed))
			{
				// We have encrypted this, so it is safe to dispose these resources now.
				m_encryptingTransform.Dispose();

				// We have decrypted this, so it is safe to dispose these resources now.
				m_decryptingTransform.Dispose();
				// The flag is set only after both transforms are released, so a second call does
				// nothing.
				disposed = true;
			}
		}

		/// <summary>
		/// Encrypt.
		/// </summary>
		/// <param name="plainText">string.</param>
		/// <returns>string.</returns>
		/// <exception cref="ObjectDisposedException"></exception>
		public string Encrypt(string plainText)
		{
			// Check if we have actually been initialized.
			if (disposed)
			{
				// A null plainText is not guarded and throws at plainText.Length below.
				throw new ObjectDisposedException(ToString(), "The string transformer has already been disposed.");
			}

			// Create a memory stream to hold the encrypted data.
			using (MemoryStream memoryStream = new MemoryStream(plainText.Length))
			{
				// Open a new stream, because the encrypted data needs to be
				// passed to another object than the memory stream.
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, m_encryptingTransform, CryptoStreamMode.Write))
				{
					// Take the data inside the UTF-16 format string as bytes.
					byte[] data = Encoding.Unicode.GetBytes(plainText);

					// Aperently CryptoStream does not accept a string, and expects the string to already be converted.
					DebugHelper.PrintByteArray(data);

					// Do the actual encryption...
					cryptoStream.Write(data, 0, data.Length);
					// This writes the padded final block. It must run before ToArray, or the last
					// block is missing from the output.
					cryptoStream.FlushFinalBlock();

					// We want to print the encrypted output bytes...
					DebugHelper.PrintByteArray(memoryStream.ToArray());

					// This returns the encrypted string in a new format which should not require
					// any extra special chars for transmission across the web.
					return Convert.ToBase64String(memoryStream.ToArray()).Replace("\0", "");
				}
			}
		}

		/// <summary>
		/// Decrypt.
		/// </summary>
		/// <param name="cipherText">string.</param>
		/// <returns>string.</returns>
		/// <exception cref="ObjectDisposedException"></exception>
		public string Decrypt(string cipherText)
		{
			// Check if we have actually been initialized.
			if (disposed)
			{
				throw new ObjectDisposedException(ToString(), "The string transformer has already been disposed.");
			}

			// Get the password by reversing the encryption process.
			using (MemoryStream memoryStream = new MemoryStream(Convert.FromBase64String(cipherText)))
			{
				// This actually buffers more than the length expected, and the rest is trimmed below,
				// in case the string is smaller...
				byte[] plainTextArray = new byte[cipherText.Length];

				// Create a new stream passing the memory stream as a parameter,
				// in order to hold internally the decrypted data, which we will
				// extract after everything has been decrypted.
				using (CryptoStream cryptoStream = new CryptoStream(memoryStream, m_decryptingTransform, CryptoStreamMode.Read))
				{
					// Aperently CryptoStream does not accept a string, and expects the string to already be converted.
					DebugHelper.PrintByteArray(Convert.FromBase64String(cipherText));

					// Do the actual decryption...
					_ = cryptoStream.Read(plainTextArray, 0, (int)memoryStream.Length);

					// We want to print the decrypted output bytes...
					DebugHelper.PrintByteArray(plainTextArray);

					// When the data was encrypted, it was inside a UTF-16 formatted string...
					// This returns the plain text back as a UTF-16 formatted string...
					return Encoding.Unicode.GetString(plainTextArray).Replace("\0", "");
				}
			}
		}
	}

	internal class DebugHelper
	{
		private DebugHelper()
		{
		}

		/// <summary>
		/// PrintByteArray.
		/// </summary>
		/// <param name="arr">byte[].</param>
		public static void PrintByteArray(byte[] arr)
		{
			int i;

			for (i = 0; i < arr.Length; i++)
			{
			}
		}
	}
}
