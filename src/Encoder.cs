using System;
using System.IO;
using System.Security.Cryptography;

/// <summary>
/// AES (CBC, PKCS7) with the key and IV shared with the game server; the cipher travels as Base64.
/// </summary>
public class Encoder
{
	/// <summary>32 bytes: AES-256.</summary>
	private const string KEY = "F7XQpsfxvkj9m8ccohSC0htBDi4ClXHx";
	/// <summary>16 bytes: one AES block.</summary>
	private const string IV = "L5GwBNPwtdIbPLtq";

	private static Aes CreateAes()
	{
		Aes aes = Aes.Create();
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.PKCS7;
		aes.Key = System.Text.Encoding.ASCII.GetBytes(KEY);
		aes.IV = System.Text.Encoding.ASCII.GetBytes(IV);
		return aes;
	}

	/// <summary>Encrypts the UTF-8 bytes of the text; returns Base64.</summary>
	public static string AES_encrypt(string plain)
	{
		byte[] bytes = System.Text.Encoding.UTF8.GetBytes(plain ?? string.Empty);
		using (Aes aes = CreateAes())
		using (ICryptoTransform encryptor = aes.CreateEncryptor())
		{
			return Convert.ToBase64String(encryptor.TransformFinalBlock(bytes, 0, bytes.Length));
		}
	}

	/// <summary>
	/// Decrypts Base64 made by AES_encrypt. Anything else (an empty answer, an error page) gives an
	/// empty string rather than an exception.
	/// </summary>
	public static string AES_decrypt(string cipher)
	{
		if (string.IsNullOrEmpty(cipher))
			return string.Empty;

		try
		{
			byte[] bytes = Convert.FromBase64String(cipher.Trim());
			if (bytes.Length == 0 || bytes.Length % 16 != 0)
				return string.Empty;

			using (Aes aes = CreateAes())
			using (ICryptoTransform decryptor = aes.CreateDecryptor())
			{
				byte[] plain = decryptor.TransformFinalBlock(bytes, 0, bytes.Length);
				return new System.Text.UTF8Encoding(false, true).GetString(plain);
			}
		}
		catch (FormatException)
		{
			return string.Empty;
		}
		catch (CryptographicException)
		{
			return string.Empty;
		}
		catch (ArgumentException)
		{
			return string.Empty;
		}
	}
}
