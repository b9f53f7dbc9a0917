/*
 * Offers three independent string transforms: DES with a fixed key, a reversible byte shuffle for
 * JSON carried in URLs, and RSA through a named key container. DES and RSA output is Base64 text,
 * so each decrypt method expects the Base64 produced by its matching encrypt method. The URL JSON
 * pair works on UTF-16 bytes, and decoding runs the encoding steps in reverse order. The only
 * state the methods share is the two static key strings.
 */
using UnityEngine;
using System.Security.Cryptography;
using System.IO;
using System;
using System.Text;
using LitJson;

/// <summary>
/// 加密
/// </summary>
public class EncryptUtil
{
    #region 加解密
    //密钥
    static string encryptKey = "XXXX";
    //url json加解密
    static string rsaKey = "RSA_KEY_CONTAINER";
    /// <summary>
    /// 加密一个字符串
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string Encrypt(string str)
    {
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        // Key bytes come from UTF-16 (Encoding.Unicode) text, not UTF-8, so changing the encoding
        // changes the key.
        byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(encryptKey);
        // Plaintext is also UTF-16, so Decrypt must decode with Encoding.Unicode to get the same
        // string back.
        byte[] inputByteArray = System.Text.Encoding.Unicode.GetBytes(str);
        MemoryStream mStream = new MemoryStream();
        // The same byte array serves as both key and IV, so Decrypt must derive both the same way
        // from encryptKey.
        CryptoStream cStream = new CryptoStream(mStream, DES.CreateEncryptor(keyBytes, keyBytes), CryptoStreamMode.Write);
        cStream.Write(inputByteArray, 0, inputByteArray.Length);
        // FlushFinalBlock writes the padded last block; without it the ciphertext would be cut
        // short and Decrypt would fail.
        cStream.FlushFinalBlock();
        cStream.Close();
        return Convert.ToBase64String(mStream.ToArray());
    }
    /// <summary>
    /// 解密一个字符串
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string Decrypt(string str)
    {
        DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
        byte[] keyBytes = System.Text.Encoding.Unicode.GetBytes(encryptKey);
        // Input must be Base64 produced by Encrypt: other text throws FormatException, and a wrong
        // key or damaged data makes FlushFinalBlock throw on bad padding.
        byte[] inputByteArray = Convert.FromBase64String(str);
        MemoryStream mStream = new MemoryStream();
        CryptoStream cStream = new CryptoStream(mStream, DES.CreateDecryptor(keyBytes, keyBytes), CryptoStreamMode.Write);

        cStream.Write(inputByteArray, 0, inputByteArray.Length);
        cStream.FlushFinalBlock();
        cStream.Close();
        return Encoding.Unicode.GetString(mStream.ToArray());
    }

    /// <summary>
    /// 加密url上的json
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    public static byte[] EncryptUrlJson(string json)
    {
        // An empty string gives an empty array, so the bts[0] access below throws
        // IndexOutOfRangeException.
        byte[] bts = System.Text.Encoding.Unicode.GetBytes(json);
        //先交换第一个和最后一个字节
        byte temp = bts[0];
        byte last = bts[bts.Length - 1];
        bts[0] = last;
        bts[bts.Length - 1] = temp;
        //再反序列
        Array.Reverse(bts, 0, bts.Length);
        return bts;
    }
    /// <summary>
    /// 解密url上的json
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public static string DecryptUrlJson(byte[] data)
    {
        string json = string.Empty;
        try
        {
            //反序列化
            Array.Reverse(data, 0, data.Length);
            //再把第一个和最后一个字节互换
            byte temp = data[0];
            byte last = data[data.Length - 1];
            data[0] = last;
            data[data.Length - 1] = temp;
            json = System.Text.Encoding.Unicode.GetString(data);
        }
        catch (System.Exception ex)
        {
            // On any failure, such as an empty array, the error is reported and an empty string is
            // returned instead of throwing.
            BuglyObject.instance.SendReportException("解密json出错", ex.Source, ex.StackTrace);

        }
        return json;
    }

    /// <summary>
    /// RSA加密
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string RSAEncrypt(string str)
    {
        CspParameters param = new CspParameters();
        // A named key container makes the provider load or create a key pair persisted under that
        // name, so RSADecrypt reaches the same keys.
        param.KeyContainerName = rsaKey;
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
        {
            // Encoding.Default depends on the platform; RSADecrypt uses it as well, so both ends
            // need the same default to round-trip.
            byte[] bytes = System.Text.Encoding.Default.GetBytes(str);
            // false selects PKCS#1 v1.5 padding instead of OAEP, and the input must fit in one RSA
            // block or Encrypt throws.
            byte[] encBytes = rsa.Encrypt(bytes, false);
            return Convert.ToBase64String(encBytes);
        }
    }

    /// <summary>
    /// RSA解密
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string RSADecrypt(string str)
    {
        CspParameters param = new CspParameters();
        param.KeyContainerName = rsaKey;
        using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(param))
        {
            byte[] bytes = Convert.FromBase64String(str);
            // The padding flag must match RSAEncrypt's false.
            byte[] decBytes = rsa.Decrypt(bytes, false);
            return Encoding.Default.GetString(decBytes);
        }
    }

    #endregion
}
