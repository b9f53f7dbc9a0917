using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base of the tests that run the game's code on the engine stand-in: a fresh engine and
/// a fresh persistent data folder for each test.
/// </summary>
public abstract class HostTest : IDisposable
{
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "gametest_" + Guid.NewGuid().ToString("N"));

    protected HostTest()
    {
        Host.Reset();
        Host.Echo = false;
        Directory.CreateDirectory(dir + "/persistent");
        Directory.CreateDirectory(dir + "/streaming");
        Application.persistentDataPath = dir + "/persistent";
        Application.streamingAssetsPath = dir + "/streaming";
        Application.platform = RuntimePlatform.WindowsEditor;
    }

    protected static bool Logged(string text)
    {
        lock (Host.Logs)
        {
            return Host.Logs.Any(l => l.Contains(text));
        }
    }

    public virtual void Dispose()
    {
        Host.Reset();
        try
        {
            Directory.Delete(dir, true);
        }
        catch (IOException)
        {
        }
    }
}
