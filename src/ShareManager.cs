/*
 * Bridges the game to native login and sharing code. On Android, each call looks up the current
 * Unity player activity through JNI and invokes a named Java method on it. The
 * DllImport("__Internal") declarations bind to functions linked into an iOS build. Awake stores
 * the component in the static instance and Start then hands that instance to Lua, so Awake must
 * run first. Picture sharing waits for the end of the frame in a coroutine, reads the whole screen
 * into an RGB24 texture, encodes it as JPEG at quality 50 and passes the bytes and their length to
 * the native side. Public string-taking methods such as ShareCallBack and reciveAppleButton turn
 * incoming results into an event post or a LoginManager call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
/// <summary>
/// 分享管理器
/// </summary>
public class ShareManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and given to Lua in Start; code that reads it before this component's Awake
    /// sees null.
    /// </summary>
    public static ShareManager instance;
    /// <summary>
    /// "__Internal" resolves against native code statically linked into the iOS player, while the
    /// Android paths below go through JNI instead.
    /// </summary>
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void IOSLogin();
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void IOSSharePicture(int way, byte[] bs, int len);
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void IOSShareUrl(int way, string path, string title, string desc);
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void IOSShowTips(string str);
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void IOSGetWxInfo();
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void IOSCheckTokeCanUse(string token, string openid, string refreshtoken);
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void IOSShowTipByIsApple(string token);
    [System.Runtime.InteropServices.DllImport("__Internal")]
    private static extern void IOSShowAppleButton();
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        LuaManager.CallFunc_Void("SetShareManagerInstance", instance);
    }
    /// <summary>
    /// 微信登录
    /// </summary>
    public void WXLogin()
    {
        #region Android微信分享
        // Fetches UnityPlayer.currentActivity through JNI; the using blocks dispose both Java
        // references after the call, and the activity must define a Login method or the call fails
        // at runtime.
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call("Login");
            }
        }
        #endregion
    }
    public void WXSharePicture(int way)
    {
        try
        {
            // Capture is deferred to a coroutine because ReadPixels needs the finished frame;
            // "SharePicture" names the Java method that later receives the image, and way is
            // passed through unchanged.
            StartCoroutine(IEAndroidGetPicture("SharePicture", way));
        }
        catch (Exception e)
        {
        }
    }

    public void WXShareUrl(int way, string path, string title, string desc)
    {
        #region Android微信分享
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // JNI passes the arguments in this order, so the Java ShareUrl method must accept
                // (int, String, String, String).
                currentActivity.Call("ShareUrl", way, path, title, desc);
            }
        }
        #endregion
    }


    //弹Toast
    public void ShowTips(string str)
    {
        #region 
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call("ShowTips", str);
            }
        }
        #endregion
    }
    /// <summary>
    /// 删除微信登录信息
    /// </summary>
    public void DeleteWxInfo()
    {
        // Overwrites the saved info with three comma-separated zeros rather than removing it, so
        // the stored value keeps its three-field shape.
        LocalSaveUtil.SaveWxInfo("0,0,0");
    }

    IEnumerator IEIOSGetPicture(int way)
    {
        // Waiting for the end of the frame means the screen holds the fully rendered frame when
        // ReadPixels copies it.
        yield return new WaitForEndOfFrame();
        IOSGetPicture(way);
    }
    private void IOSGetPicture(int way)
    {
        int width = Screen.width;
        int height = Screen.height;
        // The texture matches the screen size and ReadPixels copies from (0,0), so a 1920x1080
        // screen yields a 1920x1080 image that is then JPEG-encoded at quality 50.
        Texture2D cutImage = new Texture2D(width, height, TextureFormat.RGB24, false);
        cutImage.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        byte[] imagebytes = cutImage.EncodeToJPG(50);
        // The byte array is marshalled to native code as a pointer, which is why its length is
        // passed separately.
        IOSSharePicture(way, imagebytes, imagebytes.Length);
    }
    

    IEnumerator IEAndroidGetPicture(string func, int way)
    {
        yield return new WaitForEndOfFrame();
        AndroidGetPicture(func, way);
        
    }
    private void AndroidGetPicture(string func, int way)
    {
        int width = Screen.width;
        int height = Screen.height;
        Texture2D cutImage = new Texture2D(width, height, TextureFormat.RGB24, false);
        cutImage.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        byte [] imagebytes = cutImage.EncodeToJPG(50);
        // The JPEG bytes are a separate managed array, so destroying the texture here frees its
        // memory without affecting the data sent below.
        Destroy(cutImage);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // func selects which Java method receives the image, followed by way, the bytes
                // and the byte count.
                currentActivity.Call(func, way, imagebytes, imagebytes.Length);
            }
        }
    }
    public string GetRoomIdBattleId()
    {
        string roomid_battleid = string.Empty;
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // Returns the string produced by the activity's GetWxInfo method unchanged.
                roomid_battleid = currentActivity.Call<string>("GetWxInfo");
            }
        }
        return roomid_battleid;
    }

    public void CheckTokeCanUse(string token, string openid, string refreshtoken)
    {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    // Forwards the three credential strings to the activity in the order token,
                    // openid, refreshtoken.
                    currentActivity.Call("CheckTokeCanUse", token, openid, refreshtoken);
                }
            }
    }
    public void SendShowAppleButton()
    {
    }
    public void reciveAppleButton(string s)
    {
        // Looks up LoginManager at call time, so one must exist in the loaded scene or this throws
        // a NullReferenceException.
        FindObjectOfType<LoginManager>().ShowAppleButton(s);
    }

    public void ShowTipByCondition()
    {
    }

    /// <summary>
    /// Unlike IEIOSGetPicture, this allocates the texture before waiting and calls Apply after
    /// reading so the pixels are uploaded; yielding the texture itself just waits one more frame
    /// before encoding.
    /// </summary>
    IEnumerator NewIOSSharePicture(int way)
    {
        int width = Screen.width;
        int height = Screen.height;
        Texture2D cutImage = new Texture2D(width, height, TextureFormat.RGB24, true);
        yield return new WaitForEndOfFrame();
        cutImage.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        cutImage.Apply();
        yield return cutImage;
        byte[] imagebytes = cutImage.EncodeToJPG(50);
        IOSSharePicture(way, imagebytes, imagebytes.Length);
    }

    IEnumerator NewAndroidSharePicture(string func, int way)
    {
        int width = Screen.width;
        int height = Screen.height;
        // Same capture sequence as NewIOSSharePicture, but the bytes go to the Java method named
        // by func.
        Texture2D cutImage = new Texture2D(width, height, TextureFormat.RGB24, true);
        yield return new WaitForEndOfFrame();
        cutImage.ReadPixels(new Rect(0, 0, width, height), 0, 0, true);
        cutImage.Apply();
        yield return cutImage;
        byte[] imagebytes = cutImage.EncodeToJPG(50);
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                currentActivity.Call(func, way, imagebytes, imagebytes.Length);
            }
        }
    }
    public void ShareCallBack(string str)
    {
        // The str argument is ignored and the event carries no payload, so listeners learn only
        // that a share callback arrived.
        MessageCenter.GetInstance().PostEvent("ShareSuccessCallBack", null);
    }
}
