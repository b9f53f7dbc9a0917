/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the 16-byte digest as lowercase hex text.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;


/// <summary>
/// 含义说明：MD5加加密
/// </summary>
public class MD5Util
{
    /// <summary>
    /// 计算字符串的MD5值
    /// </summary>
    /// <param name="sourceString"></param>
    /// <returns></returns>
    public static String HashString(String sourceString)
    {
        using (MD5 md5 = MD5.Create())
        {
            byte[] data = md5.ComputeHash(Encoding.UTF8.GetBytes(sourceString));
            StringBuilder stringBuilder = new StringBuilder();
            for (int i = 0; i < data.Length; i++)
            {
                // x2 pads each byte to two digits, so 0x0A becomes "0a" and the result always has
                // 32 characters.
                stringBuilder.Append(data[i].ToString("x2"));
            }
            return stringBuilder.ToString();
        }
    }
}
