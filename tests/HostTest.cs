using System;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using LuaInterface;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Base of the tests that run the game's code on the engine stand-in: a fresh engine, fresh
/// persistent data, StreamingAssets and Lua script folders for each test, and the game's static
/// caches emptied after it.
/// </summary>
public abstract class HostTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "gametest_" + Guid.NewGuid().ToString("N"));
    protected readonly string scripts;

    protected HostTest()
    {
        Host.Reset();
        Host.Echo = false;
        scripts = dir + "/lua";
        Directory.CreateDirectory(scripts);
        Directory.CreateDirectory(dir + "/persistent");
        Directory.CreateDirectory(dir + "/streaming");
        LuaFileUtils.AddSearchPath(scripts);
        Application.persistentDataPath = dir + "/persistent";
        Application.streamingAssetsPath = dir + "/streaming";
        Application.platform = RuntimePlatform.WindowsEditor;
    }

    protected string P(string file) { return dir + "/persistent/" + file; }
    protected string S(string file) { return dir + "/streaming/" + file; }

    protected static bool Logged(string text)
    {
        lock (Host.Logs)
        {
            return Host.Logs.Any(l => l.Contains(text));
        }
    }

    // A bundle or package: a zip of (entry name, text or bytes) pairs.
    protected static byte[] ZipBytes(params object[] entries)
    {
        MemoryStream ms = new MemoryStream();
        using (ZipOutputStream zip = new ZipOutputStream(ms))
            for (int i = 0; i < entries.Length; i += 2)
            {
                zip.PutNextEntry(new ZipEntry((string)entries[i]));
                byte[] b = entries[i + 1] as byte[] ?? Encoding.UTF8.GetBytes((string)entries[i + 1]);
                zip.Write(b, 0, b.Length);
            }
        return ms.ToArray();
    }

    protected static void Zip(string file, params object[] entries)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllBytes(file, ZipBytes(entries));
    }

    // SocketManager connecting, as the game does, to a server of the test's on this machine.
    protected static SocketManager Connect(int port)
    {
        SocketManager sm = SocketManager.GetInstance();
        sm.CurrIP = "127.0.0.1";
        sm.CurrPORT = port;
        sm.Connect();
        return sm;
    }

    public virtual void Dispose()
    {
        Host.Reset();
        LuaFileUtils.searchPaths.Remove(scripts);
        ResourceManager.allAssetBundles.Clear();
        ResourceManager.mainABs.Clear();
        ResourceManager.curloadRes.Clear();
        ResourceManager.curFiles = ResourceManager.totalFiles = 0;
        AudioManager.audios.Clear();
        AudioManager.audioAssetBundle.Clear();
        EffectManager.allBundle.Clear();
        SceneManager.onLoad = null;
        Time.timeScale = 1;
        try
        {
            Directory.Delete(dir, true);
        }
        catch (IOException)
        {
        }
    }
}
