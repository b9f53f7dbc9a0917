/*
 * Copies text to the Android clipboard by calling Java methods on the current Unity activity
 * through Unity's Android bridge.
 */
using UnityEngine;
using LitJson;

public class ClipboardManager
{
    public static void CopyToClipboard(string input)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("copyTextToClipboard", input);
        jo.Call<string>("getTextFromClipboard");
    }
}
