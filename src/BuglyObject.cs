/*
 * A persistent component that turns on exception reporting through BuglyAgent at Start and passes
 * manual reports on to it. It also takes a comma-separated room and battle id pair, stores both on
 * LoginObject, and posts a ReceiveAllId event when either one is non-zero.
 */
using UnityEngine;

public class BuglyObject : MonoBehaviour {

	private bool ShowLog = false;
	public static BuglyObject instance;
	

	private string androidAppId = "YOUR_ANDROID_APP_ID";
	private string iosAppId = "YOUR_IOS_APP_ID";

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad (this.gameObject);
	}

	// Use this for initialization
	void Start () {
		InitBuglySDK();
	}

	void InitBuglySDK()
	{
		BuglyAgent.ConfigDebugMode(ShowLog);
		BuglyAgent.InitWithAppId(androidAppId);

		BuglyAgent.EnableExceptionHandler();

	}



	public void SendReportException(string name,string message,string stacktrace)
	{
		BuglyAgent.ReportException(name, message, stacktrace);
	}

	public void ReceiveAllId (string param)
	{
		string[] arr = param.Split(',');
		// For "12,", arr is ["12",""], so roomId becomes 12 and battleId 0; a part that is empty
		// or absent gives 0.
		LoginObject.roomId = arr.Length > 0 && arr[0]!= string.Empty ? int.Parse(arr[0]):0;
		LoginObject.battleId = arr.Length > 1 && arr[1]!= string.Empty ? int.Parse(arr[1]):0;
		print ("momomo:" + LoginObject.roomId + "   " + LoginObject.battleId);
		if(LoginObject.roomId != 0 || LoginObject.battleId != 0)
		{
			MessageCenter.GetInstance().PostEvent("ReceiveAllId", null);
		}
	}

}
