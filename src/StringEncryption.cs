/*
 * Encrypts and decrypts strings with DES, using the first eight characters of a caller's key and
 * the shared static Keys array as the IV. Ciphertext moves as Base64 text. Both methods return
 * their input unchanged on any failure, so a caller cannot tell a failed call from a result.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class StringEncryption
{
	static byte[] Keys = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
	
    /// <summary>
    /// 加密
    /// </summary>
    /// <param name="encryptString"></param>
    /// <param name="encryptKey"></param>
    /// <returns></returns>
	public static string EncryptString(string encryptString, string encryptKey)
    {
        try
        {
            // Keys shorter than eight characters make Substring throw. Non-ASCII characters yield
            // more than eight bytes, which DES rejects. Both cases fall back to returning the
            // input.
            byte[] rgbKey = Encoding.UTF8.GetBytes(encryptKey.Substring(0, 8));
            byte[] rgbIV = Keys;
            byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
            DESCryptoServiceProvider dcsp = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, dcsp.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // Flushing writes the final padded block; a three-byte input becomes one eight-byte
            // block, which is twelve Base64 characters.
            cs.FlushFinalBlock();
            cs.Close();
            return Convert.ToBase64String(ms.ToArray());
        }
        catch
        {
            return encryptString;
        }
    }

    /// <summary>
    /// 解密
    /// </summary>
    /// <param name="decryptString"></param>
    /// <param name="decryptKey"></param>
    /// <returns></returns>
    public static string DecryptString(string decryptString, string decryptKey)
    {
        try
        {
            byte[] rgbKey = Encoding.UTF8.GetBytes(decryptKey.Substring(0, 8));
            byte[] rgbIV = Keys;
            // Input that is not valid Base64 throws here. A wrong key usually fails the padding
            // check at FlushFinalBlock. Both cases return the input text unchanged.
            byte[] inputByteArray = Convert.FromBase64String(decryptString);
            DESCryptoServiceProvider dcsp = new DESCryptoServiceProvider();
            MemoryStream ms = new MemoryStream();
            CryptoStream cs = new CryptoStream(ms, dcsp.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            cs.FlushFinalBlock();
            cs.Close();
            return Encoding.UTF8.GetString(ms.ToArray());
        }
        catch
        {
            return decryptString;
        }
    }
}
