/*
 * Coroutine that reports a game start. It reads the IMEI from the Android activity, and only if
 * both it and LoginObject.startCountUrl are non-empty does it post a length-prefixed JSON message
 * with msgId 1.
 */
using System.Collections;
using System;
using UnityEngine;
using System.Text;
using System.Runtime.InteropServices;
using LitJson;


/// <summary>
/// 游戏开启请求
/// </summary>
public class StartCount
{

    [DllImport("__Internal")]
    private static extern string GetIDFA();


    public static IEnumerator SendStartCount()
    {
        string id = null;
        try
        {
            string imei = null;
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
            imei = jo.Call<string>("GetIMEI");
            if (!string.IsNullOrEmpty(imei))
            {
                id = imei;
            }
        }
        catch (Exception ex)
        {
            // On failure id stays null, so the request is skipped.
            BuglyObject.instance.SendReportException(ex.GetType().ToString(), ex.StackTrace, ex.Message);
        }
        if (
            !string.IsNullOrEmpty(id) &&
            !string.IsNullOrEmpty(LoginObject.startCountUrl))
        {
            JsonData jd = new JsonData();
            jd["msgId"] = 1;
            jd["muid"] = id;
            string json = jd.ToJson();
            byte[] jsonBytes = Encoding.UTF8.GetBytes(json);
            ByteBuffer bb = ByteBuffer.Allocate(4 + jsonBytes.Length);
            // The 4-byte prefix holds json.Length, the character count, while the buffer is sized
            // from the UTF-8 byte count.
            bb.WriteInt(json.Length);
            bb.WriteBytes(jsonBytes);
            using (WWW www = new WWW(LoginObject.startCountUrl, bb.ToArray()))
            {
                // Yielding the WWW makes the coroutine wait until the POST completes; the response
                // is not read.
                yield return www;
            }
        }
    }
}
