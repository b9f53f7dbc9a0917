/*
 * Builds a status string of the form network|battery. On Android the battery part comes from a
 * Java method on the current activity, and on iOS from a linked native function. Desktop platforms
 * get the fixed "pc|100" and other platforms an empty string. The network part always comes from
 * Unity's reachability value. CallToKeFu forwards two strings to the activity's CallKeFu Java
 * method and reports any failure instead of throwing.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class PhoneUtil : MonoBehaviour
{
    #region IOS托管接口
    /// <summary>
    /// 获取电池状态
    /// </summary>
    /// <returns></returns>
    [DllImport("__Internal")]
    private static extern string GetPhoneStateByIOS();

    /// <summary>
    /// 打开客服页面
    /// </summary>
    /// <param name="kefuzu"></param>
    /// <param name="nickName"></param>
    [DllImport("__Internal")]
    private static extern void CallKeFu(string kefuzu, string nickName);

    #endregion

    #region 电量获取，网络状态获取
    /// <summary>
    /// 获取手机状态信息
    /// </summary>
    public static string GetPhoneState()
    {
        // Stays empty on any platform the switch does not list, such as WebGL.
        string phoneState = string.Empty;
        switch (Application.platform)//获取平台
        {
            case RuntimePlatform.Android:
                phoneState = GetStateByAndroid();
                break;
            case RuntimePlatform.IPhonePlayer:
                phoneState = GetStateByIOS();
                break;
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                // Desktop runs get the same two-part shape without any native call.
                phoneState = "pc" + "|" + "100";
                break;
            default: break;

        }
        return phoneState;
    }

    private static string GetStateByAndroid()
    {
        string phoneState = string.Empty;
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // The Java side decides the battery text; this code only fetches it.
                    phoneState = jo.Call<string>("GetPhoneState");
                }
            }
        }
        catch (Exception ex)
        {
            // A failed Java call is logged and reported, and the network part is still added, so
            // the result is for example "wifi|".
            Debug.logger.Log("获取电量时出现错误:" + ex.StackTrace);
            BuglyObject.instance.SendReportException(ex.GetType().ToString(), ex.StackTrace, ex.Message);
        }
        // The network type goes first: wifi with a battery text of 80 gives "wifi|80".
        phoneState = GetNetState() + "|" + phoneState;
        return phoneState;
    }

    private static string GetStateByIOS()
    {
        string phoneState = string.Empty;
        string batteryNum = GetPhoneStateByIOS();
        // Same network|battery shape as the Android path.
        phoneState = GetNetState() + "|" + batteryNum;
        return phoneState;
    }

    /// <summary>
    /// 获取网络状态
    /// </summary>
    private static string GetNetState()
    {
        string netType = string.Empty;
        switch (Application.internetReachability)//获取网络
        {
            case NetworkReachability.NotReachable:
                netType = "none";
                break;
            case NetworkReachability.ReachableViaCarrierDataNetwork:
                // Any carrier data connection is reported as 4G, because Unity's reachability
                // value does not distinguish network generations.
                netType = "4G";
                break;
            case NetworkReachability.ReachableViaLocalAreaNetwork:
                netType = "wifi";
                break;
            default: break;

        }
        return netType;
    }

    #endregion

    #region Android托管接口
    /// <summary>
    /// 调用客服页面
    /// </summary>
    /// <param name="kefuzu"></param>
    /// <param name="nickName"></param>
    public static void CallToKeFu(string kefuzu, string nickName)
    {
        try
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Both strings go straight to the Java method; a failure is reported, not
                    // thrown.
                    jo.Call("CallKeFu", kefuzu, nickName);
                }
            }
        }
        catch (Exception ex)
        {
            BuglyObject.instance.SendReportException(ex.GetType().ToString(), ex.StackTrace, ex.Message);
        }
    }
    #endregion
}
