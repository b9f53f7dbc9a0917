/*
 * Connects the YunVaImSDK voice-chat library with Lua scripts: at Start it hands its instance to
 * Lua, and each SDK result in the handlers here is passed back through a named ChatMgr Lua
 * function. Start initializes the SDK and subscribes to recording-volume notifications only when
 * use is set, and OnDestroy undoes those steps under the same flag. A voice message goes from
 * RecordStartRequest to RecordStopRequest, whose callback passes the file path and duration to Lua
 * for uploading. Playback accepts a local path, a URL or both. Non-zero result codes go unchanged
 * to ChatMgr.ShowVoiceTips.
 */
using UnityEngine;

using YunvaIM;

public class ChatVoiceManager : MonoBehaviour {
	public static ChatVoiceManager instance;

	// 云娃应用ID
	private const uint YUNVA_APP_ID = 0;

	private bool isInit = false;
	public bool use = false;

	void Awake () {
		instance = this;
	}

	// Use this for initialization
	void Start () {
		// Runs before the use check, so Lua holds the instance even when voice chat is off.
		LuaManager.CallFunc_Void("SetChatVoiceManagerInstance",instance);

		YunVaImSDK.instance.YvLog_setLogLevel(0);
		if (use)
		{
			YunVaInit();
			
			EventListenerManager.AddListener(ProtocolEnum.IM_RECORD_VOLUME_NOTIFY, ImRecordVolume);
		}

	}

	// 初始化云娃SDK
	public void YunVaInit() {
		// A zero return marks success and sets isInit; any other code is shown through Lua and
		// isInit stays false. Voice files go under a chatVoice folder in persistent storage.
		int ret = YunVaImSDK.instance.YunVa_Init(0, YUNVA_APP_ID, Application.persistentDataPath + "/chatVoice", false, false);
		if (ret == 0){
			isInit = true;
		}else{
			LuaManager.CallFunc_Void("ChatMgr.ShowVoiceTips", ret);
		}

	}

	//登录云娃聊天服务
	public void YunVaLogin(){
		if (!use) {
			return;
		}
		// In string.Format, doubled braces become literal braces, so the result is a JSON object
		// with nickname and uid fields.
		string json = "{{\"nickname\":\"{0}\",\"uid\":\"{1}\"}}";

		// Backslashes are escaped before quotes, so the backslashes added for quotes are not
		// doubled again: a nickname a"b becomes a\"b. A null nickname becomes an empty string.
		string userJson = string.Format(json, (LoginObject.nickname ?? "").Replace("\\", "\\\\").Replace("\"", "\\\""), LoginObject.playerId);

		YunVaImSDK.instance.YunVaOnLogin(userJson, "1", new string[]{"0x001", "0x002"}, 0, LoginCall);

	}

	//登录响应事件
	private void LoginCall(ImThirdLoginResp resp){
		if (resp.result == 0)
		{
			Debug.logger.Log("登录成功");
		}else{
			LuaManager.CallFunc_Void("ChatMgr.ShowVoiceTips", resp.result);
		}
	}


	//关闭云娃聊天服务
	public void YunVaLogout(){
		YunVaImSDK.instance.YunVaLogOut();
	}



	//开始录音
	public void RecordStartRequest(){
		// The file is named with the current time as a file-time tick count, so each recording
		// gets its own .amr file.
		string filePath = string.Format("{0}/{1}.amr", Application.persistentDataPath, System.DateTime.Now.ToFileTime());
		YunVaImSDK.instance.RecordStartRequest(filePath, 0, string.Empty);
		YunVaImSDK.instance.RecordSetInfoReq(true);
		//开启MIC状态。停止录音后，下次录音前需要重新调用
		
	}
	//停止录音
	public void RecordStopRequest(){
	    // The recorded file reaches Lua through StopCall, not through a return value.
	    YunVaImSDK.instance.RecordStopRequest(StopCall, null, null);
	    YunVaImSDK.instance.RecordSetInfoReq(false);
	}

	//录音停止
	private void StopCall(ImRecordStopResp resp){
		if (resp.result == 0)
		{
			uint time = resp.time;
			string filePath = resp.strfilepath;

			//上传文件录音
			LuaManager.CallFunc_Void("ChatMgr.UploadFile",filePath,time);
		}else{
			LuaManager.CallFunc_Void("ChatMgr.ShowVoiceTips", resp.result);
			// On failure Lua is told both the error code and that no upload will follow.
			LuaManager.CallFunc_Void("ChatMgr.UploadFileFail");
		}
	}


	//播放本地文件的录音
	public void PlayRecordByPath(string filePath){
		YunVaImSDK.instance.RecordStartPlayRequest(filePath, string.Empty, string.Empty, (ImRecordFinishPlayResp data)=>{
			if(data.result !=0 ){
				LuaManager.CallFunc_Void("ChatMgr.ShowVoiceTips", data.result);
			}
			
		});
	}
	//播放线上的录音
	public void PlayRecordByUrl(string url){
		YunVaImSDK.instance.RecordStartPlayRequest(string.Empty, url, string.Empty, (ImRecordFinishPlayResp data)=>{
			if(data.result !=0 ){
				LuaManager.CallFunc_Void("ChatMgr.ShowVoiceTips", data.result);
			}
			
		});
	}


	public void PlayRecord(string filePath,string url){
		YunVaImSDK.instance.RecordStartPlayRequest(filePath, url, string.Empty, (ImRecordFinishPlayResp data)=>{
			if(data.result !=0 ){
				LuaManager.CallFunc_Void("ChatMgr.ShowVoiceTips", data.result);
			}
			
		});
	}

	//上传要发送的录音文件
	public void UploadFile(string filepath){
		// The uploaded name is a file-time tick count; the local filepath is returned to Lua with
		// the URL and file id, so the reply can be matched to its file.
		string fileName = System.DateTime.Now.ToFileTime().ToString();
		YunVaImSDK.instance.UploadFileRequest(filepath, fileName, (ImUploadFileResp data)=>{
			if(data.result!=0){
				LuaManager.CallFunc_Void("ChatMgr.ShowVoiceTips", data.result);
			}else{
				string url = data.fileurl;
				string fileId = data.fileid;
				LuaManager.CallFunc_Void("ChatMgr.VoiceUpCallBack", filepath, url, fileId);
			}
			
			
		});
	}

	//下载文件
	public void DownloadFile(string url, string filePath, string fileId){
		YunVaImSDK.instance.DownLoadFileRequest(url, filePath, fileId, (ImDownLoadFileResp  data)=>{
			if(data.result !=0){
				LuaManager.CallFunc_Void("ChatMgr.ShowVoiceTips", data.result);
			}
			
		});
		
	}

	void OnDestroy(){
		// Logout and the volume listener mirror the use flag in Start, so a disabled manager never
		// touches the SDK on teardown.
		if (use)
		{
			YunVaLogout();
			EventListenerManager.RemoveListener(ProtocolEnum.IM_RECORD_VOLUME_NOTIFY, ImRecordVolume);
		}
	}




	//实时监听音量：录音时回调，可用于录音时随着声波改变话筒大小
	public void ImRecordVolume(object data){
		// The as cast gives null for any other type, and reading v_volume would then throw, so the
		// event must carry an ImRecordVolumeNotify.
		ImRecordVolumeNotify _data = data as ImRecordVolumeNotify;
		LuaManager.CallFunc_Void("ChatMgr.GetVolumeCallBack", _data.v_volume);
	}



	//停止播放录音
	public void StopRecord(){
		YunVaImSDK.instance.RecordStopPlayRequest();
	}
	
	
	//设置桥接
	public void SpecialFunc(string str){
		LuaManager.CallFunc_Void("ChatMgr.SpecialFuncLua", str);
	}
}
