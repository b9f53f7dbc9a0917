/*
 * Sends framed binary requests over HTTP with Unity's WWW and hands each reply, wrapped in a
 * SocketMessage, straight to the caller's DeelMessage delegate rather than queueing it in
 * MessageCenter. Each Send method writes a short message id, an int length and the payload, then
 * posts it from a coroutine to a LoginObject URL; the lobby variant also prefixes the player id
 * and sign code and expects a success flag in the reply. The gateway loader rewrites those URL
 * fields from JSON, and later Send calls read the updated fields.
 */
using UnityEngine;
using System.Collections;
using System;
using LitJson;
using System.Collections.Generic;

public class HttpManager : MonoBehaviour {
	public static HttpManager instance;

	/// <summary>
	/// Holds the running gateway-load coroutine so a new load can stop the previous one.
	/// </summary>
	private IEnumerator LoadWanGuan;
	// Use this for initialization
	void Start () {
		HttpManager.instance = this;
		Debug.Log ("HttpManager.Awake");

		// Passes this instance to the Lua function SetHttpManagerInstance.
		LuaManager.CallFunc_Void ("SetHttpManagerInstance", HttpManager.instance);
	}

	/// <summary>
	/// Frame is msgId (short), payload length (int), payload bytes, posted to lobbyBeforeUrl; it
	/// carries no player id or sign code.
	/// </summary>
	public void SendHttpLoginMessage(short msgId,LuaInterface.LuaByteBuffer data,DeelMessage messageDelegate){
		ByteBuffer buffer = ByteBuffer.Allocate (1024);

		buffer.WriteShort (msgId);
        buffer.WriteInt(data.buffer.Length);
		buffer.WriteBytes (data.buffer);

        byte[] bytes = buffer.ToArray();

        StartCoroutine(SendHttpWWW(LoginObject.lobbyBeforeUrl, bytes, messageDelegate));
	}

    public void SendHttpLobbyMessage(short msgId, LuaInterface.LuaByteBuffer data, DeelMessage messageDelegate)
    {
        ByteBuffer buffer = ByteBuffer.Allocate(1024);

        // The two strings go ahead of the id, so the lobby frame is player id, sign code, short
        // id, int length and payload.
        buffer.WriteUTF8String(LoginObject.playerId);
        buffer.WriteUTF8String(LoginObject.signCode);
        buffer.WriteShort(msgId);
        buffer.WriteInt(data.buffer.Length);
        buffer.WriteBytes(data.buffer);

        byte[] bytes = buffer.ToArray();

        StartCoroutine(SendLoginAfterHttpWWW(LoginObject.lobbyAfterUrl, bytes, messageDelegate));
    }

    public void SendHttpChatMessage(short msgId, LuaInterface.LuaByteBuffer data, DeelMessage messageDelegate)
    {
        ByteBuffer buffer = ByteBuffer.Allocate(1024);

        buffer.WriteShort(msgId);
        buffer.WriteInt(data.buffer.Length);
        buffer.WriteBytes(data.buffer);

        byte[] bytes = buffer.ToArray();

        StartCoroutine(SendHttpWWW(LoginObject.chatUrl, bytes, messageDelegate));
    }

    public void SendHttpLogMessage(short msgId, LuaInterface.LuaByteBuffer data, DeelMessage messageDelegate)
    {
        ByteBuffer buffer = ByteBuffer.Allocate(1024);

        buffer.WriteShort(msgId);
        buffer.WriteInt(data.buffer.Length);
        buffer.WriteBytes(data.buffer);

        byte[] bytes = buffer.ToArray();

        StartCoroutine(SendHttpWWW(LoginObject.logUrl, bytes, messageDelegate));
    }

    /// <summary>
    /// On success reads an int length and that many bytes into a SocketMessage whose type and msgId
    /// stay 0.
    /// </summary>
    private IEnumerator SendHttpWWW(string url,byte[] content,DeelMessage messageDelegate)
    {
        WWW www = new WWW(url, content);

        yield return www;

        if(www.error!=null)
        {
            Debug.Log("发送http协议出错："+www.error);

			// Guarded so a failing ShowTips, such as when ShareManager.instance is null, is only
			// logged and the lock screens below still get hidden.
			try{
				ShareManager.instance.ShowTips("连接服务器超时");
			}
			catch(Exception e){
				Debug.Log(e.Message);
				Debug.Log(e.StackTrace);
			}

            MessageCenter.GetInstance().PostEvent("HideLoginLockEvent");
			GameManager.HideLockScreen ();

            yield break;
        }

        ByteBuffer buff = ByteBuffer.Allocate(www.bytes);

        int len = buff.ReadInt();
        // Checked against the whole reply size: a 14-byte reply may declare up to 14. A negative
        // or larger value ends the coroutine without calling the delegate.
        if (len < 0 || len > www.bytes.Length)
        {
            Debug.Log("http返回数据长度错误：" + len);
            yield break;
        }
        byte[] bs = buff.ReadBytes(len);
        SocketMessage sm = new SocketMessage(bs);
        messageDelegate(sm);
    }

    /// <summary>
    /// An empty body ends quietly, then a bool success flag is read. On failure an int code follows
    /// and goes to Lua's MYGC.LobbyBack instead of the delegate.
    /// </summary>
    private IEnumerator SendLoginAfterHttpWWW(string url, byte[] content, DeelMessage messageDelegate)
    {
        WWW www = new WWW(url, content);

        yield return www;

        if (www.error != null)
        {
            Debug.Log("发送http协议出错：" + www.error);

            try
            {
                ShareManager.instance.ShowTips("连接服务器超时");
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                Debug.Log(e.StackTrace);
            }

            // This error path hides only the game lock screen and posts no HideLoginLockEvent.
            GameManager.HideLockScreen();

            yield break;
        }

        if (www.bytes == null || www.bytes.Length == 0)
            yield break;

        ByteBuffer buff = ByteBuffer.Allocate(www.bytes);

        bool isSuccess = buff.ReadBool();

        if (!isSuccess)
        {
            int id=buff.ReadInt();
            try
            {
                LuaManager.CallFunc_Void("MYGC.LobbyBack",id);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
                Debug.Log(e.StackTrace);
            }
            
            yield break;
        }


        int len = buff.ReadInt();
        if (len < 0 || len > www.bytes.Length)
        {
            Debug.Log("http返回数据长度错误：" + len);
            yield break;
        }
        byte[] bs = buff.ReadBytes(len);
        SocketMessage sm = new SocketMessage(bs);
        messageDelegate(sm);
    }


    #region 获取文件里的网关



    /// <summary>
    /// Stops any unfinished load first, so only one coroutine rewrites the URLs at a time.
    /// </summary>
    public void LoadWanGuanPath()
    {
        if (LoadWanGuan != null)
        {
            StopCoroutine(LoadWanGuan);
            LoadWanGuan = null;
        }

        LoadWanGuan = IELoadWanGuanPath();

        StartCoroutine(LoadWanGuan);


    }

    IEnumerator IELoadWanGuanPath()
    {
        bool needRead = true;
        string jsonStr = string.Empty;
        WWW www = new WWW(ResUpdateManagerTwo.downloadPath + "GameWay");
        print(ResUpdateManagerTwo.downloadPath);
        yield return www;
        // Only the exact text "0" selects the JSON in LoginObject.localUrl; an error, empty text
        // or anything else fetches the remote gateway.
        if (www.error != null || www.text == null || www.text == string.Empty)
            needRead = true;
        else if (www.text == "0")
            needRead = false;


        if (needRead)
        {
            www = new WWW(LoginObject.wanguangUrl);

            yield return www;
            if (www.error != null || www.text == null || www.text == string.Empty)
            {
                Debug.Log(www.error);
                Debug.Log("获得网关信息失败");

                yield break;
            }

            jsonStr = www.text;
        }
        else
        {
            jsonStr = LoginObject.localUrl;
        }

        try
        {
            JsonData jd = JsonMapper.ToObject(jsonStr);

            // A missing cz, ls or pt key throws and is logged by the catch below.
            string czStr = jd["cz"].ToString();
            string lsStr = jd["ls"].ToString();

            string ptStr = jd["pt"].ToString();

            LoginObject.lobbyAfterUrl = "http://" + ptStr + ":" + (LoginObject.lobbyAfterUrl.Split(':'))[2].Trim();
            LoginObject.lobbyBeforeUrl = "http://" + ptStr + ":" + (LoginObject.lobbyBeforeUrl.Split(':'))[2].Trim();

            LoginObject.chatUrl = "http://" + lsStr + ":" + (LoginObject.chatUrl.Split(':'))[2].Trim();
            LoginObject.logUrl = "http://" + lsStr + ":" + (LoginObject.logUrl.Split(':'))[2].Trim();
            LoginObject.startCountUrl = "http://" + lsStr + ":" + (LoginObject.startCountUrl.Split(':'))[2].Trim();
            LoginObject.platUrl = "http://" + ptStr + ":" + (LoginObject.platUrl.Split(':'))[2].Trim();

            LoginObject.addOrderUrl = "http://" + czStr + ":" + (LoginObject.addOrderUrl.Split(':'))[2].Trim();
            LoginObject.transactionSuccessUrl = "http://" + czStr + ":" + (LoginObject.transactionSuccessUrl.Split(':'))[2].Trim();


            Debug.Log("获得网关信息并赋值成功");
        }
        catch(Exception e)
        {
            Debug.Log("获得网关信息失败");

            print(e.ToString());
        }

       
    }



    #endregion
}
