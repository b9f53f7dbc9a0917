/*
 * Takes comma-separated string callbacks and uses them to drive platform login. Credentials that
 * are received, refreshed or restored from local storage all end in loginPlatform, which saves
 * them and posts a length-prefixed JSON request. sendPostLogin parses the reply into LoginObject
 * and announces the outcome through MessageCenter events. The cur* fields carry saved credentials
 * from CheckWXInfoIsExist to ReceiveTokenCanUse, so the check has to run first.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Text;
public class SDKManager: MonoBehaviour {
	public static SDKManager instance;

	private string curToken = string.Empty;
	private string curOpenid = string.Empty;
	private string curRefreshtoken = string.Empty;

	void Awake(){
		instance = this;
		// The object and its cached credentials survive scene loads.
		DontDestroyOnLoad (gameObject);
	}
	void Start(){
	}
	#region 本地SDK发送消息
	public void ReveiceMessage(string param){
		// Expects "access_token,openid,refreshtoken" and passes the three parts on in that order.
		string[] array = param.Split (',');
		loginPlatform (array [0], array [1], array [2]);
	}

	public void ReceiveAllId(string param){
		string[] array = param.Split (',');
		// An empty or missing part becomes 0, so ",42" gives roomId 0 and battleId 42. The event
		// fires only if either id is nonzero, while the location request always runs.
		LoginObject.roomId = array.Length > 0 && array[0] != string.Empty ? int.Parse (array[0]) : 0;
		LoginObject.battleId =  array.Length > 1 && array[1] != string.Empty ? int.Parse (array[1]) : 0;
		if (LoginObject.roomId != 0 || LoginObject.battleId != 0) {
			MessageCenter.GetInstance().PostEvent("ReceiveAllId", null);
		}
		CustomSDKManager.GetLocationInfoByTencentLBS ();
	}
	

	public static int msgId_login = 1;
	public static string channelId = "1001";
	public void loginPlatform(string access_token,string openid,string refreshtoken){
		// Only the access token is encrypted in the saved copy; CheckWXInfoIsExist reads this same
		// comma layout back and decrypts the first part.
		string data = EncryptUtil.Encrypt(access_token) + "," + openid + "," + refreshtoken;
		print("保存数据");
		LocalSaveUtil.SaveWxInfo (data);
		JsonData json1 = new JsonData();
		json1["access_token"] = access_token;
		json1["openid"] = openid;
		JsonData json = new JsonData ();
		json ["msgId"] = msgId_login;
		json ["channelId"] = channelId;
		// channelParam is itself a JSON string, so the credentials travel as JSON nested inside
		// the outer object.
		json ["channelParam"] = json1.ToJson();
		string sendMsg = json.ToJson();

		//登陆服务器
		byte[] bytes = Encoding.UTF8.GetBytes (sendMsg);
		// The frame is a 4-byte int followed by the UTF-8 body; the reply is read back in the same
		// layout.
		ByteBuffer buffer = ByteBuffer.Allocate (4 + bytes.Length);
		buffer.WriteInt ( sendMsg.Length);
		buffer.WriteBytes (bytes);
		
		StartCoroutine (sendPostLogin (buffer.ToArray ()));
	}

	IEnumerator sendPostLogin(byte[] content){

		// This lock is hidden on a connection error or a refused login; on success this method
		// leaves it in place.
		MessageCenter.GetInstance ().PostEvent ("ShowLoginLockEvent", null);
		WWW www = new WWW (LoginObject.platUrl, content);
		yield return www;
		ByteBuffer buffer = ByteBuffer.Allocate (www.bytes);

		if (www.error != null) {
			ShareManager.instance.ShowTips("服务器连接失败");
			MessageCenter.GetInstance ().PostEvent ("HideLoginLockEvent", null);;
			yield break;
		}

		// Reads the length first, then exactly that many bytes, which are decoded as a UTF-8 JSON
		// object.
		int len = buffer.ReadInt();
		byte[] data = new byte[len];
		buffer.ReadBytes (data, 0, len);
		string result = Encoding.UTF8.GetString (data);
		
		JsonData jsonData = JsonMapper.ToObject(result);
		bool isSuccess = bool.Parse(jsonData["isSuccess"].ToString());
		Debug.Log(isSuccess);
		if (isSuccess) {
			Debug.Log("loginPlat success");
			LoginObject.userId = jsonData["userId"].ToString();
			LoginObject.playerId = jsonData["playerId"].ToString();
			LoginObject.signCode = jsonData["signCode"].ToString();
			LoginObject.channelId = channelId;
			// Profile fields come from a nested JSON string. A parse failure here is only logged,
			// and loginPlatformSuccess is still posted.
			try{
				string jsonDbca = jsonData["jsonDbca"].ToString();
				JsonData dbca = JsonMapper.ToObject (jsonDbca);
				string nickname = dbca["nickname"].ToString();
				string sex = dbca["sex"].ToString();
				string headimgurl = dbca["headimgurl"].ToString();
				LoginObject.nickname = nickname;
				LoginObject.sex = int.Parse(sex);
				LoginObject.headimgurl = headimgurl;
			}catch(System.Exception e){
				Debug.logger.Log( e.Message);
				Debug.logger.Log( e.StackTrace);
			}
		
			//通知登陆面板状态变化
			MessageCenter.GetInstance().PostEvent ("loginPlatformSuccess", null);
		} else {
			MessageCenter.GetInstance().PostEvent ("HideLoginLockEvent", null);
			Debug.logger.Log("登陆平台失败");
			ShareManager.instance.ShowTips("登陆平台失败");
		}
	}

	public void ReceiveRoomIdBattleId(string param){
		string[] array = param.Split (',');
		LoginObject.roomId = array.Length > 0 && array[0] != string.Empty ? int.Parse (array[0]) : 0;
		LoginObject.battleId =  array.Length > 1 && array[1] != string.Empty ? int.Parse (array[1]) : 0;
	}

	public void CheckWXInfoIsExist(){
		string data = LocalSaveUtil.WxInfoExit ();
		// "(null)" anywhere, an empty string or "0,0,0" means there is no saved login. A token
		// check starts only when all three parts are non-empty.
		if (data.Contains ("(null)")) {
			return;
		}

		if (data != string.Empty && data != "0,0,0") {
			string[] array = data.Split (',');
			curToken = array.Length > 0 && array[0] != string.Empty ? array[0] : string.Empty;
			if(curToken != string.Empty){
				curToken = EncryptUtil.Decrypt(curToken);
			}
			curOpenid = array.Length > 1 && array[1] != string.Empty ? array[1] : string.Empty;
			curRefreshtoken = array.Length > 2 && array[2] != string.Empty ? array[2] : string.Empty;

			if(curToken != string.Empty && curOpenid != string.Empty && curRefreshtoken!=string.Empty){
				//检查成功，请求登录平台
				MessageCenter.GetInstance().PostEvent ("ShowLoginLockEvent", null);
				ShareManager.instance.CheckTokeCanUse(curToken,curOpenid,curRefreshtoken);
			}
		}
	}

	public void ReceiveTokenCanUse(string ss){
		// Only the exact text "true" continues, using the credentials cached by
		// CheckWXInfoIsExist; any other answer does nothing here.
		if (ss == "true") {
			loginPlatform (curToken, curOpenid, curRefreshtoken);
		}
	}

	public void ReceiveRefreshToken(string param){
		if (param.Contains ("(null)")) {
			return;
		}
		string[] array = param.Split (',');
		// Logs in only when all three parts are present and non-empty; otherwise the callback is
		// ignored.
		if (array.Length >= 3 && array [0] != string.Empty && array [1] != string.Empty && array [2] != string.Empty) {
			loginPlatform(array[0], array[1], array[2]);
		}
	}

	public void SDKHideLockScreen(string s){
		MessageCenter.GetInstance ().PostEvent ("HideLoginLockEvent", null);
	}
	
	
	
	public void ShowTipByIsApple(string s){
		ShareManager.instance.ShowTipByCondition ();
	}
	
	public void ReceiveLocationInfoBack(string json){
		Debug.Log ("SDKManager::ReceiveLocationInfoBack    " + json);
		MessageCenter.GetInstance ().PostEvent ("LocationInfoBack", json);
	}
	#endregion



}
