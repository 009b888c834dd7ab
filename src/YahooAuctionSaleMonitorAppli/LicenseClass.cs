/*
 * Checks license key strings and turns each one into a status code. The level sits in bits 8 and
 * up and flags sit in the low byte: 4 for an empty key, 8 when neither check gives a value of zero
 * or more, and 1 added when the key repeats another. The fallback check splices a plain segment
 * out of the key and compares it with the decrypted remainder, using the shared AES setup. The
 * parameterless Certificate reads three keys from the settings, and the three-key overload sums
 * their levels.
 */
using System;
using System.Security;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Windows.Forms;
using System.Web.Security;
using System.Text;
using Utilities;

namespace YahooAuctionSaleMonitorAppli
{
	public class LicenseClass
	{
		public string Encrypt(string text)
		{
			// AES-128 in CBC mode with PKCS7 padding, so the IV and key strings must each encode
			// to 16 UTF-8 bytes; plaintext is UTF-16 and ciphertext is Base64, and Decrypt must
			// mirror every setting.
			AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
			aesProvider.BlockSize = 128;
			aesProvider.KeySize = 128;
			aesProvider.IV = Encoding.UTF8.GetBytes(AesIV);
			aesProvider.Key = Encoding.UTF8.GetBytes(AesKey);
			aesProvider.Mode = CipherMode.CBC;
			aesProvider.Padding = PaddingMode.PKCS7;

			byte[] srcBytes = Encoding.Unicode.GetBytes(text);
			using (ICryptoTransform encryptor = aesProvider.CreateEncryptor())
			{
				byte[] dstBytes = encryptor.TransformFinalBlock(srcBytes, 0, srcBytes.Length);
				return Convert.ToBase64String(dstBytes);
			}
		}
		
		public string Decrypt(string text)
		{
			AesCryptoServiceProvider aesProvider = new AesCryptoServiceProvider();
			aesProvider.BlockSize = 128;
			aesProvider.KeySize = 128;
			aesProvider.IV = Encoding.UTF8.GetBytes(AesIV);
			aesProvider.Key = Encoding.UTF8.GetBytes(AesKey);
			aesProvider.Mode = CipherMode.CBC;
			aesProvider.Padding = PaddingMode.PKCS7;

			byte[] srcBytes = Convert.FromBase64String(text);
			using (ICryptoTransform encryptor = aesProvider.CreateDecryptor())
			{
				byte[] dstBytes = encryptor.TransformFinalBlock(srcBytes, 0, srcBytes.Length);
				return Encoding.Unicode.GetString(dstBytes);
			}
		}
		
		public int Certificate(string key)
		{
			if (string.IsNullOrEmpty(key)) return 4;
			
			int val = LicenseKey.Certificate("SECRET_PHRASE_PLACEHOLDER", key);
			if (val < 0) val = Certificate(key, KeyIndex, KeyLength);
			if (val < 0) return 8;
			
			// Clamped so the level fits in one byte before the shift; a level of 3 becomes 768,
			// leaving the low byte clear.
			if (val > 255) val = 255;
			return val << 8;
		}
		
		/// <summary>
		/// The plain part is the length characters starting at index (100 from 25 in the fallback
		/// call), and the rest must be its Base64 ciphertext. The level is the first three
		/// characters as a number, or 0 if they don't parse. Short keys, bad Base64 and bad padding
		/// end in the catch as -1.
		/// </summary>
		public int Certificate(string key, int index, int length)
		{
			try
			{
				string text = key.Substring(index, length);
				string encrypted = key.Substring(0, index) + key.Substring(index + length);
				string decrypted = Decrypt(encrypted);
				if (text.Equals(decrypted))
				{
					int.TryParse(text.Substring(0, 3), out int val);
					return val;
				}
				else return -1;
			}
			catch
			{
				return -1;
			}
		}
		
		public int[] Certificate()
		{
			string key1 = Properties.Settings.Default.LicenseKey1;
			string key2 = Properties.Settings.Default.LicenseKey2;
			string key3 = Properties.Settings.Default.LicenseKey3;
			return Certificate(key1, key2, key3);
		}
		
		public int[] Certificate(string key1, string key2, string key3)
		{
			// lic[0] starts at -1 and gains level+1 for each key whose low byte is clear; one key
			// of level 3 with two empty keys gives -1 + 4 = 3.
			int[] lic = new int[4];
			lic[0] = -1;
			lic[1] = Certificate(key1);
			lic[2] = Certificate(key2);
			lic[3] = Certificate(key3);
			
			if (string.Equals(key1, key2)) lic[2] |= 0x01;
			if (string.Equals(key1, key3)) lic[3] |= 0x01;
			if (string.Equals(key2, key3)) lic[3] |= 0x01;
			
			int mask = 0x04;
			for (int i = 1; i <= 3; i++)
			{
				if ((lic[i] & 0xFF) == 0)
				{
					lic[0] += (lic[i] >> 8) + 1;
				}
				mask &= lic[i];
			}
			
			// The mask starts at 0x04 and stays there only if every key carried the empty bit, so
			// -2 marks that no key was entered.
			if (mask == 0x04)
			{
				lic[0] = -2;
			}
			return lic;
		}
		
		public LicenseClass()
        {
        }

		private const string AesIV = "IV_PLACEHOLDER__";
		private const string AesKey = "KEY_PLACEHOLDER_";
		private const int KeyLength = 100;
		private const int KeyIndex = 25;
	}
}
