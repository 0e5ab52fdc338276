/*
 * Encrypts text with DES and returns the ciphertext as uppercase hex, and reverses that in
 * DesDecrypt. The ASCII bytes of the one key string serve as both the key and the IV, so both
 * calls must be given the same key.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

namespace selraria
{
	/// <summary>
	/// DES加密解密: 密钥(8位)同时作为向量, 密文为大写十六进制文本
	/// </summary>
	public class DES
	{
		public DES()
		{}

		public string DesEncrypt(string pToEncrypt, string sKey)
		{
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			// DES takes an 8-byte key, so a key string whose ASCII bytes are not 8 long makes this
			// setter throw.
			des.Key = Encoding.ASCII.GetBytes(sKey);
			des.IV = Encoding.ASCII.GetBytes(sKey);
			byte[] input = Encoding.UTF8.GetBytes(pToEncrypt);
			// The default padding fills the input out to whole 8-byte blocks: 5 UTF-8 bytes become
			// 8 bytes, written as 16 hex characters.
			byte[] output = des.CreateEncryptor().TransformFinalBlock(input, 0, input.Length);
			StringBuilder ret = new StringBuilder();
			foreach (byte b in output)
				ret.AppendFormat("{0:X2}", b);
			return ret.ToString();
		}

		public string DesDecrypt(string pToDecrypt, string sKey)
		{
			// Empty input returns empty before the key is used.
			if (pToDecrypt == "")
				return "";
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			des.Key = Encoding.ASCII.GetBytes(sKey);
			des.IV = Encoding.ASCII.GetBytes(sKey);
			// Each byte comes from two hex digits, so an odd last character is ignored.
			byte[] input = new byte[pToDecrypt.Length / 2];
			for (int i = 0; i < input.Length; i++)
				input[i] = Convert.ToByte(pToDecrypt.Substring(i * 2, 2), 16);
			byte[] output = des.CreateDecryptor().TransformFinalBlock(input, 0, input.Length);
			return Encoding.UTF8.GetString(output);
		}
	}
}
