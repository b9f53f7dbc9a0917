// Stand-in for the Bugly crash-report SDK: no crash service here, so reports are logged.
using System;
using UnityEngine;

public static class BuglyAgent
{
    static bool debugMode;
    static string appId;

    public static void ConfigDebugMode(bool enable)
    {
        debugMode = enable;
    }

    public static void InitWithAppId(string id)
    {
        appId = id;
        if (debugMode)
        {
            Debug.Log("Bugly init: " + id);
        }
    }

    public static void EnableExceptionHandler()
    {
        AppDomain.CurrentDomain.UnhandledException += (s, e) => ReportException("UnhandledException", e.ExceptionObject.ToString(), string.Empty);
    }

    /// <summary>
    /// Unlike the SDK, nothing is sent; appId reads as null until InitWithAppId runs.
    /// </summary>
    public static void ReportException(string name, string message, string stackTrace)
    {
        Debug.LogWarning("Bugly report [" + appId + "] " + name + ": " + message + "\n" + stackTrace);
    }
}
