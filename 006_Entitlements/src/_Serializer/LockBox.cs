/*
 * Uses the same encryption scheme as LockBoxFactoryV2, but GenerateKey recognises four key
 * strings, each mapped to its own 16-byte array. The variable named salt in these methods is
 * passed to the cipher as the IV. The default TalneniaKey equals one of the recognised strings, so
 * the one-argument overloads take the fixed-key path with its length byte.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace talnenia.EntitlementDefinitions
{
	public class LockBoxFactory
	{
		public const string TalneniaDBKey = "REPLACE_WITH_DB_KEY";
        public static string TalneniaKey
        {
			// Equal to devUrBU_Key in GenerateKey, so the one-argument overloads use devUrBU_Salt
			// as the cipher key.
			get {return "REPLACE_WITH_DEV_URBU_KEY";}
        }

		/// <summary>
		/// Checks the four key strings in order with ordinal, case-sensitive Equals and returns the
		/// matching array, or null for any other string, which sends callers down the password
		/// path; a null AKey throws.
		/// </summary>
		public static byte[] GenerateKey(string AKey)
		{
			string urBU_Key         = "REPLACE_WITH_URBU_KEY";
			byte[] urBU_Salt        = new byte[16]; // supply the real salt
			string devUrBU_Key      = "REPLACE_WITH_DEV_URBU_KEY";
			byte[] devUrBU_Salt     = new byte[16]; // supply the real salt
			string externalKey      = "REPLACE_WITH_EXTERNAL_KEY";
			byte[] externalSalt     = new byte[16]; // supply the real salt
			string externalUUIDKey  = "REPLACE_WITH_EXTERNAL_UUID_KEY";
			byte[] externalUUIDSalt = new byte[16]; // supply the real salt

			if( AKey.Equals(urBU_Key))
			{
				return urBU_Salt;
			}
			else if ( AKey.Equals(devUrBU_Key))
			{
				return devUrBU_Salt;
			}
			else if( AKey.Equals(externalKey))
			{
				return externalSalt;
			}
			else if( AKey.Equals(externalUUIDKey))
			{
				return externalUUIDSalt;
			}
			else
			{
				return null;
			}
		}

		#region encryption
		public static string EncryptStringToString(string AString, string AKey)
		{
			return EncryptStringToString(AString, AKey, 128);
		}

		public static string EncryptStringToString(string AString, string AKey, int AKeySize)
		{
			// Passed to CreateEncryptor as the IV; it stays zero-filled unless the password path
			// replaces it with derived bytes.
			byte[] salt = new byte[16] {0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};
			byte[] cleartextBytes = UTF8Encoding.UTF8.GetBytes(AString);
			byte[] paddedBytes;

			RijndaelManaged rijndael = new RijndaelManaged();
			rijndael.KeySize = AKeySize;
			rijndael.Mode = CipherMode.ECB;
			rijndael.Padding = PaddingMode.Zeros;

			byte[] key = GenerateKey(AKey);
			if(key == null)
			{
				paddedBytes = new byte[cleartextBytes.Length];
				for(int x = 0; x < cleartextBytes.Length; x++)
				{
					paddedBytes[x] = cleartextBytes[x];
				}

				// Derivation order is key first and then 16 IV bytes, the same order
				// DecryptStringToString uses.
				PasswordDeriveBytes pwDerivedKey = new PasswordDeriveBytes(
					AKey, 
					Encoding.ASCII.GetBytes("salt")
				);
				switch(AKeySize){
					case 128:
						key = pwDerivedKey.GetBytes(16); // Key
						break;

					case 256:
						key = pwDerivedKey.GetBytes(32); // Key
						break;

					default:
						// This throw applies only on the password path; on the fixed-key path the
						// 16-byte array is used whatever size is asked for.
						throw (new ArgumentOutOfRangeException("invalid key size"));
				}
				salt = pwDerivedKey.GetBytes(16);
			}
			else
			{//Encrypted message must be aligned on a 16-byte boundary so take actual size and round to the next 16
				// Always one extra block: 10 bytes gives 10/16+1 = 1 block of 16, and 32 bytes
				// gives 3 blocks, 48 bytes.
				int paddedSize = (cleartextBytes.Length / 16 + 1);
				paddedBytes = new byte[paddedSize * 16];
				System.Array.Clear(paddedBytes,0,paddedBytes.Length);
				for(int x = 0; x < cleartextBytes.Length; x++)
				{
					paddedBytes[x] = cleartextBytes[x];
				}
				// The last byte holds length mod 16, 10 for a 10-byte text and 0 for a 32-byte
				// one, so decryption can recover the exact length.
				paddedBytes[paddedBytes.Length - 1] = (byte)(cleartextBytes.Length % 16); //Keep number of padded buytes throught transmission.
			}
			ICryptoTransform ct = rijndael.CreateEncryptor(key, salt);
			
			MemoryStream ms = new MemoryStream();
			
			CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Write);
			
			cs.Write(paddedBytes,0,paddedBytes.Length);
			
			// Writes the final block; ToArray before this call would lack the end of the
			// ciphertext.
			cs.FlushFinalBlock();
			
			byte[] encryptedBytes = ms.ToArray();
			
			return Convert.ToBase64String(encryptedBytes);

		}
		
		/* This one uses a password as the encryption key, must update PHP code if needed*/
		public static string EncryptStringToString(string AString)
		{
			return EncryptStringToString(AString, TalneniaKey);
		}
		#endregion
		
		#region decryption
		public static string DecryptStringToString(string AString, string AKey)
		{
			return DecryptStringToString(AString, AKey, 128);
		}

		public static string DecryptStringToString(string AString, string AKey, int AKeySize)
		{
			byte[] salt = new byte[16] {0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};
			byte[] encryptedBytes;
			Boolean trimZeros = true;

			encryptedBytes = Convert.FromBase64String(AString);

			RijndaelManaged rijndael = new RijndaelManaged();
			rijndael.KeySize = AKeySize;
			rijndael.Mode = CipherMode.ECB;
			rijndael.Padding = PaddingMode.Zeros;

			byte[] key = GenerateKey(AKey);
			if(key == null)
			{
				// Password-path ciphertext has no length byte, so only trailing NULs are stripped.
				trimZeros = false;
				PasswordDeriveBytes pwDerivedKey = new PasswordDeriveBytes(
					AKey, 
					Encoding.ASCII.GetBytes("salt")
				);
				switch(AKeySize){
					case 128:
						key = pwDerivedKey.GetBytes(16); // Key
						break;

					case 256:
						key = pwDerivedKey.GetBytes(32); // Key
						break;

					default:
						throw (new ArgumentOutOfRangeException("invalid key size"));
				}
				
				salt = pwDerivedKey.GetBytes(16);
			}
			
			ICryptoTransform ct = rijndael.CreateDecryptor(key, salt);
			
			MemoryStream ms = new MemoryStream(encryptedBytes);
			
			CryptoStream cs = new CryptoStream(ms, ct, CryptoStreamMode.Read);
			
			byte[] cleartextBytes = new byte[encryptedBytes.Length];

			int realSize = cs.Read(cleartextBytes, 0, cleartextBytes.Length);

			//Ensure that padded zeros are removed.
			if(trimZeros)
			{
				// Example: 48 bytes read with last byte 0 gives 48 - 16 + 0 = 32, the original
				// length.
				realSize = realSize - 16 + cleartextBytes[cleartextBytes.Length-1];
			}

			// Trailing U+0000 characters are stripped next, which removes the zero padding left by
			// the password path.
			string ret = Encoding.UTF8.GetString(cleartextBytes, 0, realSize);

			//Strip pad zeros
			return ret.TrimEnd(new char[1]);
		}

		/* This one used a password as the decryption key, must update PHP code if needed*/
		public static string DecryptStringToString(string AString)
		{
			return DecryptStringToString(AString, TalneniaKey);
		}

		#endregion
	}

}
