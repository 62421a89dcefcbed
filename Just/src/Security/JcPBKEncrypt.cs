/*
 * Encrypts and decrypts strings, byte arrays and files with Rijndael under a key derived from a
 * password. Every password overload builds PasswordDeriveBytes with the same salt array and takes
 * 32 key bytes and then 16 IV bytes, so output from any Encrypt overload decrypts with the
 * matching Decrypt overload given the same password. The string forms use UTF-16 text and Base64
 * ciphertext. The Key/IV overloads do the actual stream work, and the password overloads only
 * derive those two arrays.
 */
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

namespace Just.Security
{
	/// <summary>
	/// 加解密核心类
	/// </summary>
	/// <remarks>
	/// <code>
	/// JcPBKEncrypt encrypt = new JcPBKEncrypt();
	/// string 加密后的密文 = encrypt.Encrypt("要加密的明文字符串","加密密码");
	/// string 解密后的明文字符串 = encrypt.Decrypt("密文字符串","解密密码");
	/// encrypt.Encrypt("待加密的文件路径","输出文件路径","加密密码");
	/// encrypt.Decrypt("待解密的文件路径","输出文件路径","解密密码");
	/// </code>
	/// </remarks>
	public class JcPBKEncrypt
	{
		#region 加密
		/// <summary>
		/// 加密字符串
		/// </summary>
		/// <param name="clearText"></param>
		/// <param name="Password"></param>
		/// <returns></returns>
		public string Encrypt(string clearText, string Password){
			byte[] clearBytes = System.Text.Encoding.Unicode.GetBytes(clearText);
			// C# evaluates arguments left to right, so the first 32 derived bytes become the key
			// and the next 16 become the IV. Swapping the calls would change both values and break
			// decryption of existing data.
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00});
			byte[] encryptedData  = Encrypt(clearBytes,
				pdb.GetBytes(32), pdb.GetBytes(16));
			// With Rijndael's default CBC mode and PKCS7 padding, "abc" becomes 6 UTF-16 bytes, is
			// padded to one 16-byte block, and becomes 24 Base64 characters.
			return Convert.ToBase64String(encryptedData);
		}

		/// <summary>
		/// 加密
		/// </summary>
		/// <param name="clearData"></param>
		/// <param name="Key"></param>
		/// <param name="IV"></param>
		/// <returns></returns>
		public byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV){
			MemoryStream ms = new MemoryStream();
			Rijndael alg = Rijndael.Create();
			// A 32-byte key selects a 256-bit key size, and the 16-byte IV matches the default
			// 128-bit block size.
			alg.Key = Key;
			alg.IV = IV;
			CryptoStream cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write);
			cs.Write(clearData, 0, clearData.Length);
			// Closing writes the final padded block. MemoryStream.ToArray still works after the
			// stream is closed.
			cs.Close();
			byte[] encryptedData = ms.ToArray();
			return encryptedData;
		}

		/// <summary>
		/// 加密
		/// </summary>
		/// <param name="clearData"></param>
		/// <param name="Password"></param>
		/// <returns></returns>
		public byte[] Encrypt(byte[] clearData, string Password){
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00});
			return Encrypt(clearData, pdb.GetBytes(32), pdb.GetBytes(16));
		}

		/// <summary>
		/// 加密文件
		/// </summary>
		/// <param name="fileIn"></param>
		/// <param name="fileOut"></param>
		/// <param name="Password"></param>
		public void Encrypt(string fileIn, string fileOut, string Password){
			//创建输入文件流将要加密的文件转化为字节流
			FileStream fsIn = new FileStream(fileIn,FileMode.Open,FileAccess.Read);

			//创建输出密文的文件流
			FileStream fsOut = new FileStream(fileOut,FileMode.Create,FileAccess.Write);

			//用密码生成两个加解密用的数组
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00});
			
			Rijndael rmCrypto = Rijndael.Create();
			rmCrypto.Key = pdb.GetBytes(32);
			rmCrypto.IV = pdb.GetBytes(16);	

			//将加密后数据流写入密文文件
			CryptoStream cs = new CryptoStream(fsOut,rmCrypto.CreateEncryptor(), CryptoStreamMode.Write);
				
			// Reads at most 4096 bytes per pass, and the last Read returns 0 to end the loop.
			// Example: a 10000-byte file is read as 4096, 4096, 1808, then 0.
			int bufferSize = 4096,data;
			byte[] buffer = new byte[bufferSize];

			do{
				data = fsIn.Read(buffer,0,bufferSize);
				cs.Write(buffer,0,data);
			} while (data!=0);

			// Closing the CryptoStream flushes the padded last block and also closes fsOut
			// underneath it.
			cs.Close();
			fsIn.Close();
		}
		#endregion

		#region 解密
		/// <summary>
		/// 解密字符串
		/// </summary>
		/// <param name="cipherText"></param>
		/// <param name="Password"></param>
		/// <returns></returns>
		public string Decrypt(string cipherText, string Password){
			byte[] cipherBytes = Convert.FromBase64String(cipherText);
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00});
			byte[] decryptedData = Decrypt(cipherBytes,pdb.GetBytes(32), pdb.GetBytes(16));
			// The bytes must be decoded as UTF-16 to match the encoding used by
			// Encrypt(string,string).
			return System.Text.Encoding.Unicode.GetString(decryptedData);
		}

		/// <summary>
		/// 解密
		/// </summary>
		/// <param name="cipherData"></param>
		/// <param name="Key"></param>
		/// <param name="IV"></param>
		/// <returns></returns>
		public byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV){
			MemoryStream ms = new MemoryStream();
			Rijndael alg = Rijndael.Create();
			alg.Key = Key;
			alg.IV = IV;
			CryptoStream cs = new CryptoStream(ms,alg.CreateDecryptor(), CryptoStreamMode.Write);
			cs.Write(cipherData, 0, cipherData.Length);
			// The padding is checked here, so a wrong password or corrupted data usually throws
			// CryptographicException at this point.
			cs.Close();
			byte[] decryptedData = ms.ToArray();
			return decryptedData;
		}

		/// <summary>
		/// 解密
		/// </summary>
		/// <param name="cipherData"></param>
		/// <param name="Password"></param>
		/// <returns></returns>
		public byte[] Decrypt(byte[] cipherData, string Password){
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00});
			return Decrypt(cipherData,pdb.GetBytes(32), pdb.GetBytes(16));
		}

		/// <summary>
		/// 解密文件
		/// </summary>
		/// <param name="fileIn"></param>
		/// <param name="fileOut"></param>
		/// <param name="Password"></param>
		public void Decrypt(string fileIn, string fileOut, string Password){
			//创建输入文件流将要解密的文件转化为字节流
			FileStream fsIn = new FileStream(fileIn,FileMode.Open,FileAccess.Read);

			//创建输出明文的文件流
			FileStream fsOut = new FileStream(fileOut,FileMode.Create,FileAccess.Write);

			//用密码生成两个加解密用的数组
			PasswordDeriveBytes pdb = new PasswordDeriveBytes(Password,new byte[]{0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00});
			
			Rijndael rmCrypto = Rijndael.Create();
			rmCrypto.Key = pdb.GetBytes(32);
			rmCrypto.IV = pdb.GetBytes(16);	

			//将解密后数据流写入明文文件
			CryptoStream cs = new CryptoStream(fsOut,rmCrypto.CreateDecryptor(), CryptoStreamMode.Write);
				
			int bufferSize = 4096,data;
			byte[] buffer = new byte[bufferSize];

			do{
				data = fsIn.Read(buffer,0,bufferSize);
				cs.Write(buffer,0,data);
			} while (data!=0);

			cs.Close();
			fsIn.Close();
		}
		#endregion
	}
}
