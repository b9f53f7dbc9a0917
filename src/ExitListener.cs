/*
 * On Android, checks the Back key every frame and shows the exit panel when it is pressed;
 * ShowExit asks the current Java activity to close the app.
 */
using UnityEngine;

public class ExitListener : MonoBehaviour
{
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // Unity reports the Android Back button as KeyCode.Escape.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                ExitPanel.GetInstance().Show();
            }
        }
    }

    /// <summary>
    /// 退出应用
    /// </summary>
    public void ShowExit()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("AppExit");
    }
}
