/*
 * Encrypts and decrypts strings with Rijndael, taking both key and IV from a password through
 * PBKDF2 (Rfc2898DeriveBytes) with a constant salt and 1000 iterations. Encrypt and Decrypt use a
 * password built from the current user and absorb errors. EncryptString and DecryptString take the
 * password as an argument and let exceptions through.
 */
using System;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Text;
using System.Web.Security;

namespace Utilities
{
	public class CipherClass
	{
		private static string password
		{
			get
			{
				// The key is tied to the current Windows user's SID (the user name where there is none,
				// as on Mono), so text encrypted by one user can't be decrypted by another.
				try { return "SMA_" + System.Security.Principal.WindowsIdentity.GetCurrent().User.Value.Replace("-", "_"); }
				catch { return "SMA_" + Environment.UserName; }
			}
		}
		/// <summary>
		/// Lowercase hex MD5 of the user-based password; if hashing throws, a random 8-character
		/// string is returned instead, and it changes on every read.
		/// </summary>
		public static string Verify
		{
			get
			{
				try { return System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(password, "md5").ToLower(); }
				catch { return System.Web.Security.Membership.GeneratePassword(8, 0); }
			}
		}
		/// <summary>
		/// Any failure, such as null text, yields an empty string instead of an exception.
		/// </summary>
		public static string Encrypt(string text) { try { return EncryptString(text, password); } catch { return string.Empty; } }
		/// <summary>
		/// On failure the input comes back unchanged, so text that isn't Base64, or was encrypted
		/// under another user's key, passes through as is.
		/// </summary>
		public static string Decrypt(string text) { try { return DecryptString(text, password); } catch { return text; } }

		public static string EncryptString(string sourceString, string password)
		{
			RijndaelManaged rijndael = new RijndaelManaged();
			byte[] key, iv;
			GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
			rijndael.Key = key;
			rijndael.IV = iv;
			byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(sourceString);
			ICryptoTransform encryptor = rijndael.CreateEncryptor();
			byte[] encBytes = encryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
			encryptor.Dispose();
			return Convert.ToBase64String(encBytes);
		}

		public static string DecryptString(string sourceString, string password)
		{
			RijndaelManaged rijndael = new RijndaelManaged();
			byte[] key, iv;
			GenerateKeyFromPassword(password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
			rijndael.Key = key;
			rijndael.IV = iv;
			byte[] strBytes = Convert.FromBase64String(sourceString);
			ICryptoTransform decryptor = rijndael.CreateDecryptor();
			byte[] decBytes = decryptor.TransformFinalBlock(strBytes, 0, strBytes.Length);
			decryptor.Dispose();
			return Encoding.UTF8.GetString(decBytes);
		}

		/// <summary>
		/// Key and IV are consecutive reads from one derivation stream, so changing the salt, the
		/// iteration count or the read order changes both, and text encrypted earlier can no longer
		/// be decrypted.
		/// </summary>
		private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
		{
			UTF8Encoding utf8 = new UTF8Encoding();
			byte[] salt = utf8.GetBytes("saltはなんでもいい");
			Rfc2898DeriveBytes deriveBytes = new Rfc2898DeriveBytes(password, salt);
			deriveBytes.IterationCount = 1000;
			key = deriveBytes.GetBytes(keySize / 8);
			iv = deriveBytes.GetBytes(blockSize / 8);
		}
	}
}
