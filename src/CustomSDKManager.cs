/*
 * A static bridge that starts a native location request for the current platform. Android calls a
 * method on the current Unity activity through JNI, and iOS calls an exported native function. The
 * desktop editors answer at once through SDKManager with an error JSON, and other platforms only
 * log.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class CustomSDKManager {

	[DllImport ("__Internal")]
	private static extern void getLocationByTencentLBSFormIOS(); //获取定位方法

	private static AndroidJavaObject GetJavaOB()
	{
		// A new Java class handle and activity lookup are created on every call; nothing is cached
		// between requests.
		AndroidJavaClass m_class = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject m_context = m_class.GetStatic<AndroidJavaObject>("currentActivity");
		return m_context;
	}
	
	private static void CallAndroidFunction(string functionName ,params object[] sendParams){
		GetJavaOB().Call(functionName, sendParams);
	}
	
	private static void CallAndroidFunction(string functionName){
		GetJavaOB().Call(functionName);
	}


	/// <summary>
	///方法名称 :获取定位信息
	/// </summary>
	public static void GetLocationInfoByTencentLBS()
	{
		switch(Application.platform){
		case RuntimePlatform.WindowsEditor:
		case RuntimePlatform.OSXEditor:
			SDKManager.instance.ReceiveLocationInfoBack("{\"error\":\"404\"}");
			break;
		case RuntimePlatform.Android:
			CallAndroidFunction("getLocationByTencentLBS");
			break;
		case RuntimePlatform.IPhonePlayer:
			getLocationByTencentLBSFormIOS();
			break;
		}
        Debug.Log("customsdkManager.GetLocationInfoByTencentLBS");
	}
}
