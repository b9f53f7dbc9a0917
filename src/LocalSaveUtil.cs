/*
 * Saves small text blobs as UTF-8 files under Unity's persistent data folder: a config, the
 * account, wx info, and a wall config. Each blob has a write method that replaces the whole file
 * and a read method. The config and wall config readers join lines with '!' and return null when
 * the file is missing; the account and wx info readers return an empty string instead. The paths
 * are static fields, computed from Application.persistentDataPath when the class is first used.
 */
using System.IO;
using LitJson;
using UnityEngine;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksum;

public class LocalSaveUtil
{
    public static string filePath = Application.persistentDataPath + "/config.dat";
    public static string accountSavePath = Application.persistentDataPath + "/account";
    public static string wxInfoSavePath = Application.persistentDataPath + "/wxinfo";
    public static string wallConfigPath = Application.persistentDataPath + "/wallConfig";

    public static void WriteConfig(string saveContent)
    {
        FileStream fs = null;
        // Both branches give an empty writable stream, because File.Create and FileMode.Create
        // each create or truncate the file, so earlier content is replaced.
        if (!File.Exists(filePath))
        {
            fs = File.Create(filePath);
        }
        else
        {
            fs = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(saveContent);
        fs.Write(bytes, 0, bytes.Length); //开始写入    
        fs.Dispose();//释放  
        fs.Close(); //关闭
    }

    public static string ReadConfig()
    {
        // Stays null when the file is missing, so callers can tell a missing file from an empty
        // one.
        string content = null;
        if (File.Exists(filePath))
        {
            // true lets a byte order mark override the UTF-8 setting.
            using (StreamReader reader = new StreamReader(filePath, Encoding.UTF8, true))
            {
                content = string.Empty;
                while (!reader.EndOfStream)
                {
                    // Each line, the last one included, gets '!' in place of its line break:
                    // "a\nb" reads back as "a!b!", with a trailing '!'.
                    content += reader.ReadLine() + "!";
                }
            }
        }
        return content;
    }

    public static void SaveAccount(string account)
    {
        using (FileStream stream = new FileStream(accountSavePath, FileMode.OpenOrCreate, FileAccess.Write))
        {
            // OpenOrCreate keeps the old bytes, so the length is cut to zero first; otherwise a
            // shorter account would leave the tail of the previous one.
            stream.SetLength(0);
            byte[] buffer = Encoding.UTF8.GetBytes(account);
            stream.Write(buffer, 0, buffer.Length);
            stream.Flush();
        }
    }

    public static string ReadAccount()
    {
        if (File.Exists(accountSavePath))
        {
            using (StreamReader reader = new StreamReader(accountSavePath, Encoding.UTF8, true))
            {
                // Returns the file exactly as SaveAccount wrote it, with no line handling.
                return reader.ReadToEnd();
            }
        }
        // A missing file gives an empty string, unlike ReadConfig, which returns null.
        return string.Empty;
    }

    public static void SaveWxInfo(string info)
    {
        using (FileStream stream = new FileStream(wxInfoSavePath, FileMode.OpenOrCreate, FileAccess.Write))
        {
            // Truncating clears a longer earlier value, as in SaveAccount.
            stream.SetLength(0);
            byte[] buffer = Encoding.UTF8.GetBytes(info);
            stream.Write(buffer, 0, buffer.Length);
            stream.Flush();
        }
    }

    /// <summary>
    /// Returns the text saved by SaveWxInfo, or an empty string when no file exists.
    /// </summary>
    public static string WxInfoExit()
    {
        if (File.Exists(wxInfoSavePath))
        {
            using (StreamReader reader = new StreamReader(wxInfoSavePath, Encoding.UTF8, true))
            {
                return reader.ReadToEnd();
            }
        }
        return string.Empty;
    }

    public static void WriteWallConfig(string saveContent)
    {
        FileStream fs = null;
        // Same truncating write as WriteConfig, to wallConfigPath.
        if (!File.Exists(wallConfigPath))
        {
            fs = File.Create(wallConfigPath);
        }
        else
        {
            fs = new FileStream(wallConfigPath, FileMode.Create, FileAccess.Write);
        }
        byte[] bytes = Encoding.UTF8.GetBytes(saveContent);
        fs.Write(bytes, 0, bytes.Length); //开始写入    
        fs.Dispose();//释放  
        fs.Close(); //关闭
    }

    public static string ReadWallConfig()
    {
        string content = null;
        if (File.Exists(wallConfigPath))
        {
            using (StreamReader reader = new StreamReader(wallConfigPath, Encoding.UTF8, true))
            {
                content = string.Empty;
                while (!reader.EndOfStream)
                {
                    // Same '!' joining as ReadConfig; returns null when the file is missing.
                    content += reader.ReadLine() + "!";
                }
            }
        }
        return content;
    }
}
