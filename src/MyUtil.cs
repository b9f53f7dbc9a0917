/*
 * Static helpers for asset loading: an MD5 of a file's content, the persistent-data and built-in
 * bundle folders, a platform-to-folder-name map, a file existence check and string-to-enum
 * parsing. Most of them are thin wrappers around Unity or System.IO calls.
 */
using UnityEngine;
using LuaInterface;
using System;
using System.IO;


public class MyUtil
{
    //计算文件的MD5值
    public static string Md5File(string file)
    {
        try
        {
            // Any failure, such as a missing file, is rethrown as a plain Exception that carries
            // only the message, so the original exception type and stack trace are lost.
            FileStream fs = new FileStream(file, FileMode.Open);
            System.Security.Cryptography.MD5 md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] retVal = md5.ComputeHash(fs);
            fs.Close();

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < retVal.Length; i++)
            {
                // Two lowercase hex digits per byte give a 32-character string, the same format
                // MD5Util produces.
                sb.Append(retVal[i].ToString("x2"));
            }
            return sb.ToString();
        }
        catch (Exception ex)
        {
            throw new Exception("md5file() fail, error:" + ex.Message);
        }
    }

    //外拉AB目录
    public static string LoadResAssetsPath()
    {
        return Application.persistentDataPath + "/";
    }

    //安装包内的AB目录
    public static string LoadResAtStreamAssets()
    {
        if (Application.platform == RuntimePlatform.Android)
            return Application.dataPath + "!assets/";
        return Application.streamingAssetsPath + "/";
    }

    public static string GetPlatformFolder(RuntimePlatform target)
    {
        switch (target)
        {
            case RuntimePlatform.Android:
                    return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "IOS";
            case RuntimePlatform.WebGLPlayer:
                return "WebPlayer";
            // Windows player and editor share the Android folder, and macOS player and editor
            // share the IOS folder; any platform not listed gets null.
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                return "Android";
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.OSXEditor:
                return "IOS";
            default:
                return null;
        }
    }

    /// <summary>
    /// 检查文件是否存在
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static bool checkFileExist(string path)
    {
        return File.Exists(path);
    }

    /// <summary>
    /// 字符串转换为枚举
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="str"></param>
    /// <returns></returns>
    public static T StringToEnum<T>(string str)
    {
        // Enum.Parse is case-sensitive here and throws ArgumentException for an unknown name; T
        // must be an enum type.
        return (T)System.Enum.Parse(typeof(T), str);
    }
}
