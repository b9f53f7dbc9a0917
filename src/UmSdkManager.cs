/*
 * Forwards account, tag and alias calls to Java methods on the current Unity activity. GetInstance
 * lazily creates one shared UMSdkManager. Each public method builds an argument array, skips the
 * work in the Windows and macOS editors, and calls a named method on UnityPlayer.currentActivity.
 * Failures are not thrown to the caller; each is passed to BuglyObject.instance with its type,
 * stack trace and message.
 */
using System;
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// 友盟API
/// </summary>
public class UMSdkManager
{
	[DllImport("__Internal")]
	private static extern void UMengAccount(string userID);

	[DllImport("__Internal")]
	private static extern void UMengAccountProvider(string provider, string userID);

	[DllImport("__Internal")]
	private static extern void UMengAccountLogOut();

	[DllImport("__Internal")]
	private static extern void UMTag(string tag);

	[DllImport("__Internal")]
	private static extern void UMAlias(string alias);

	private static UMSdkManager instance;

	public UMSdkManager()
	{
	}

	/// <summary>
	/// The instance is created on the first call and reused afterwards; it holds no state.
	/// </summary>
	public static UMSdkManager GetInstance()
	{
		if (instance == null)
		{
			instance = new UMSdkManager();
		}
		return instance;
	}

	/// <summary>
	///     使用用户Id进行账号登陆统计, 用户Id由开发者保证唯一性
	/// </summary>
	/// <param name="userId">
	///     用户Id
	/// </param>
	public void AccountLogin(string userID)
	{
		try
		{
			// In the Windows or macOS editor the Java bridge is never touched, so the call does
			// nothing there.
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
			{
				object[] args = {
					userID
				};

				// The using blocks dispose both the class handle and the activity handle once the
				// call returns or throws.
				using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("UMengAccount", args);
				}
			}
		}
		catch (Exception ex)
		{
			// Any exception from the bridge is reported here, and the method then returns
			// normally.
			BuglyObject.instance.SendReportException(ex.GetType().ToString(), ex.StackTrace, ex.Message);
		}
	}


	/// <summary>
	///     使用用户Id和自定义provider进行账号登陆统计, 用户Id由开发者保证唯一性, provider由开发者设定, 不可以为空
	/// </summary>
	/// <param name="provider">
	///     账户类型
	/// </param>
	/// <param name="userId">
	///     用户Id
	/// </param>
	public void AccountLoginByProfile(string provider, string userID)
	{
		try
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
			{
				object[] args = {
					provider, userID
				};

				using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// Sends provider and userID together, as a two-element array, to the same Java
					// method name that AccountLogin uses.
					jo.Call("UMengAccount", args);
				}
			}
		}
		catch (Exception ex)
		{
			BuglyObject.instance.SendReportException(ex.GetType().ToString(), ex.StackTrace, ex.Message);
		}
	}


	/// <summary>
	///     登出账户
	/// </summary>
	public void AccountLogout()
	{
		try
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
			{
				// An empty array makes the Java call pass no arguments.
				object[] args = {
				};

				using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					jo.Call("UMengAccountLogOut", args);
				}
			}
		}
		catch (Exception ex)
		{
			BuglyObject.instance.SendReportException(ex.GetType().ToString(), ex.StackTrace, ex.Message);
		}
	}


	/// <summary>
	///     给登陆用户添加标签
	/// </summary>
	/// <param name="tag">
	///     标签内容
	/// </param>
	public void AddUMTag(string tag)
	{
		try
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
			{
				object[] args = {
					tag
				};

				using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// The Java side receives the tag string as its single argument, under a method
					// name matching this C# method.
					jo.Call("AddUMTag", args);
				}
			}
		}
		catch (Exception ex)
		{
			BuglyObject.instance.SendReportException(ex.GetType().ToString(), ex.StackTrace, ex.Message);
		}
	}


	/// <summary>
	///     给登陆用户添加别名
	/// </summary>
	/// <param name="alias">
	///     别名内容
	/// </param>
	public void AddUMAlias(string alias)
	{
		try
		{
			if (Application.platform != RuntimePlatform.WindowsEditor && Application.platform != RuntimePlatform.OSXEditor)
			{
				object[] args = {
					alias
				};

				using (var jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
				using (var jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
				{
					// Same pattern as AddUMTag, with the alias as the single argument.
					jo.Call("AddUMAlias", args);
				}
			}
		}
		catch (Exception ex)
		{
			BuglyObject.instance.SendReportException(ex.GetType().ToString(), ex.StackTrace, ex.Message);
		}
	}
}
