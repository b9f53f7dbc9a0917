/*
 * Holds static server endpoints for the platform interface and payment notifications, plus a bus
 * URL that can be set at runtime.
 */
using UnityEngine;

public class Config
{
    public static string PlatformUrl = "http://203.0.113.10:30017/ClientInterfaceServlet";
    public static string PayUrl = "http://203.0.113.10:30017/notify_yijie";
    public static string BusUrl { get; set; }
}
