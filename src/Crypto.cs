/*
 * Encrypts strings to Base64 and back with AES in CBC mode, using the UTF-8 bytes of the key
 * string as the key and a fixed IV. Both methods build identical cipher settings, so a value only
 * decrypts with the key it was encrypted with, and equal inputs give equal ciphertext.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.IO;
using System.Text;

public class Crypto
{

    // Encrypt a string into a string using a password
    public const string LINE_SECURITY_KEY = "YOUR_LINE_SECURITY_KEY";

    public static string AES_encrypt(string Input, string key)
    {
        RijndaelManaged aes = new RijndaelManaged();
        aes.KeySize = 256;
        aes.BlockSize = 128;
        aes.Mode = CipherMode.CBC;
        // Zero padding fills out the last 16-byte block; for example, a 20-byte input becomes 32
        // bytes of ciphertext.
        aes.Padding = PaddingMode.Zeros;
        // Setting Key resets KeySize to the byte count, so the key's UTF-8 length must be one AES
        // accepts (16, 24 or 32 bytes), or this line throws.
        aes.Key = Encoding.UTF8.GetBytes(key);
        aes.IV = new byte[16];
        
        ICryptoTransform encrypt = aes.CreateEncryptor(aes.Key, aes.IV);
        byte[] encrypted = null;

        using (var ms = new MemoryStream())
        {
            using (var cs = new CryptoStream(ms, encrypt, CryptoStreamMode.Write))
            {
                var bytes = Encoding.UTF8.GetBytes(Input);
                cs.Write(bytes, 0, bytes.Length);
            }
			
            encrypted = ms.ToArray();
        }

        string str = Convert.ToBase64String(encrypted) as string;
        return str;
    }

    public static string AES_decrypt(string Input, string key)
    {
		RijndaelManaged aes = new RijndaelManaged();
		aes.KeySize = 256;
		aes.BlockSize = 128;
		aes.Mode = CipherMode.CBC;
		aes.Padding = PaddingMode.Zeros;
		aes.Key = Encoding.UTF8.GetBytes(key);
		aes.IV = new byte[16];

		
		ICryptoTransform decrypt = aes.CreateDecryptor();
		byte[] decrypted = null;
		
		using (var ms = new MemoryStream())
		{
			using (var cs = new CryptoStream(ms, decrypt, CryptoStreamMode.Write))
			{
				var bytes = Convert.FromBase64String(Input);
				cs.Write(bytes, 0, bytes.Length);
			}
			
			decrypted = ms.ToArray();
		}

		// Zero padding is not removed on decryption, so the result can end in NUL characters.
		string str = Encoding.UTF8.GetString(decrypted);

        return str;
    }

}
