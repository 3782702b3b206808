/*
 * Encrypts UTF-8 text to Base64 and back with one fixed key and IV, so Decrypt only undoes output
 * made with that same pair.
 */
using System;
using System.Security.Cryptography;
using System.Text;

public class Encryptor
{
	// AES-256 (CBC, PKCS7) with the game's own key; the text travels as Base64
	static readonly byte[] m_key = Encoding.UTF8.GetBytes("FallInLove#Kaisa&Fall@Gravity!<3");
	static readonly byte[] m_iv = Encoding.UTF8.GetBytes("Fall&Kaisa<3Love");

	public static string Encrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			byte[] plain = Encoding.UTF8.GetBytes(text);
			// An empty string still yields one full padding block: 16 bytes, which is 24 Base64
			// characters.
			return Convert.ToBase64String(aes.CreateEncryptor(m_key, m_iv).TransformFinalBlock(plain, 0, plain.Length));
		}
	}

	public static string Decrypt(string text)
	{
		using (Aes aes = Aes.Create())
		{
			// Text that isn't Base64 throws FormatException here, before any decryption starts.
			byte[] cipher = Convert.FromBase64String(text);
			return Encoding.UTF8.GetString(aes.CreateDecryptor(m_key, m_iv).TransformFinalBlock(cipher, 0, cipher.Length));
		}
	}
}
