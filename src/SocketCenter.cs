/*
 * Unity component that pumps queued messages and guards a loading mask. Start subscribes
 * ReceiveMessage to three EnergeMsg ids and to the show and hide lock events. Each frame, Update
 * drains MessageCenter and then runs down the lock timer. A lock left open for 20 seconds is
 * hidden and the socket is disconnected, and OnApplicationQuit unregisters everything and closes
 * the socket.
 */
using UnityEngine;
using System;

/// <summary>
/// 接收中心
/// </summary>
public class SocketCenter : MonoBehaviour
{
	GameObject lockScreenLayer;

    void Awake()
    {
    }

	void Start ()
	{
		MessageCenter.GetInstance().addObsever((int)MessageDefine.MY_PONG, Constants.EnergeMsg, new DeelMessage(ReceiveMessage));
		MessageCenter.GetInstance().addObsever((int)MessageDefine.BROADCAST_DISCONNECT, Constants.EnergeMsg, new DeelMessage(ReceiveMessage));
		MessageCenter.GetInstance().addObsever((int)MessageDefine.BROADCAST_MESSAGE, Constants.EnergeMsg, new DeelMessage(ReceiveMessage));
        MessageCenter.GetInstance().AddEventListener("ShowLockEvent", ShowLockScreen);
        MessageCenter.GetInstance().AddEventListener("HideLockEvent", HideLockScreen);
	}

    /// <summary>
    /// Seconds left before a shown lock screen times out; zero or less means no countdown is
    /// running.
    /// </summary>
    float lockSceenLayerTime = 0.0f;

    /// <summary>
    /// http请求时，显示遮罩
    /// 超过20秒则关闭掉socket
    /// </summary>
    /// <param name="data">Data.</param>
    public void ShowLockScreen(object data)
    {
        GameManager.ShowLockScreen();
        lockSceenLayerTime = 20.0f;
    }

    /// <summary>
    /// http请求后，隐藏遮罩
    /// </summary>
    /// <param name="data">Data.</param>
    public void HideLockScreen(object data)
    {
        // Zeroing the timer stops CheckLockScreenTime from calling DisConnect for a request that
        // has already finished.
        lockSceenLayerTime = 0.0f;
        GameManager.HideLockScreen();
    }

    /// <summary>
    /// 接收后处理
    /// </summary>
    /// <param name="msg"></param>
	private void ReceiveMessage(SocketMessage msg)
	{
		if (msg.msgId == (int)MessageDefine.BROADCAST_DISCONNECT)
		{
            //断线
            Debug.Log("ReceiveMessage 4");

			// Disconnect payloads carry a two-byte length followed by that many UTF-8 bytes;
			// shorter payloads and other types are only logged.
			if (msg.type == Constants.EnergeMsg && msg.data != null && msg.data.Length >= 2)
			{
				byte[] lenBytes = new byte[2];
				Array.Copy(msg.data, 0, lenBytes, 0, 2);
				// The length is big-endian, like every other field of the protocol.
				Int16 len = (Int16)((lenBytes[0] << 8) | lenBytes[1]);

				// The Int16 cast wraps values above 32767, so bytes FF FF give -1, which is
				// rejected here along with lengths longer than the bytes after the prefix.
				if (len < 0 || len > msg.data.Length - 2)
				{
					return;
				}

				byte[] data = new byte[len];
				Array.Copy(msg.data, 2, data, 0, len);

				string str = System.Text.Encoding.UTF8.GetString(data);
				Debug.Log("断线：" + str);
			}
		}
		else if (msg.msgId == (int)MessageDefine.MY_PONG)
		{
            Debug.Log("receive msgid 400");
		}
		else if (msg.msgId == (int)MessageDefine.BROADCAST_MESSAGE)
		{
		}
	}

	// Update is called once per frame
	void Update ()
	{
		MessageCenter.GetInstance().UpdateMessage();
        CheckLockScreenTime();
	}

    void CheckLockScreenTime()
    {
        if (lockSceenLayerTime > 0.0f)
        {
            lockSceenLayerTime -= Time.deltaTime;
            // At 60 frames per second the 20-second window lasts about 1200 frames; on expiry the
            // mask is hidden and the connection dropped.
            if (lockSceenLayerTime <= 0)
            {
                HideLockScreen(null);
                SocketManager.GetInstance().DisConnect();
            }
        }
    }

	void OnApplicationQuit()
	{
		Debug.Log("app quit");
		// New delegates over the same method and instance compare equal to the ones registered in
		// Start.
		MessageCenter.GetInstance().removeObserver((int)MessageDefine.MY_PONG, Constants.EnergeMsg, new DeelMessage(ReceiveMessage));
		MessageCenter.GetInstance().removeObserver((int)MessageDefine.BROADCAST_DISCONNECT, Constants.EnergeMsg, new DeelMessage(ReceiveMessage));
		MessageCenter.GetInstance().removeObserver((int)MessageDefine.BROADCAST_MESSAGE, Constants.EnergeMsg, new DeelMessage(ReceiveMessage));

        MessageCenter.GetInstance().RemoveEventListener("ShowLockEvent", ShowLockScreen);
        MessageCenter.GetInstance().RemoveEventListener("HideLockEvent", HideLockScreen);
		SocketManager.GetInstance().Closed();
	}
}
