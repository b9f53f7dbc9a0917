/*
 * Keeps one TCP connection to a game server for the whole client: it sends framed messages built
 * from typed values and turns received bytes back into messages on a shared list. Connect resolves
 * the host and port set through CurrIP and CurrPORT and connects asynchronously. On success it
 * starts a background thread that reads the socket, feeds a DataBuffer that yields frames, and
 * appends each parsed SocketMessage to MessageCenter.MsgList under a lock. The public send
 * overloads turn their value into bytes, with numbers in big-endian order, and all funnel into one
 * private SendMessage that writes the header and starts an async send. waitServerMsgId ties
 * sending to receiving: a send that names a reply id shows a lock screen, and the receive thread
 * hides it when that id or a common notify arrives.
 */
using System;
using System.Net;
using System.Text;
using System.Net.Sockets;
using System.Threading;
using System.IO;
using LuaInterface;
using UnityEngine;

public class SocketManager
{

    /// <summary>
    /// Used only by Connect2; Connect uses the address and port set through CurrIP and CurrPORT
    /// instead.
    /// </summary>
    private const string SERVER_IP_CONST = "127.0.0.1";
    private const int SERVER_PORT_CONST = 9527;
    private string _currIP;
    private int _currPORT;
    public DataBuffer databuffer;
    /// <summary>
    /// -1 means no reply is awaited and the lock screen is not up; the field starts at the default
    /// 0 until HideLockScreen first sets it to -1.
    /// </summary>
    private int waitServerMsgId; //正在等待某个消息回复

    private SocketCenter socketCenter;

    public delegate void ConnectSuccess();

    ////网络状态
    private Socket clientSocket;
    /// <summary>
    /// Set true once a connect succeeds and false by Closed; the receive loop exits as soon as it
    /// reads false.
    /// </summary>
    public bool IsConnceted = false;
    public bool IsReconnected = false;

    ////连接线程
    private Thread receiveThread = null;

    ////单例对象
    private static SocketManager instance;
    /// <summary>
    /// The constructor calls Unity's FindObjectOfType, which is a main-thread-only API, so the
    /// first call here has to come from Unity's main thread.
    /// </summary>
    public static SocketManager GetInstance()
    {
        if (instance == null)
        {
            instance = new SocketManager();
        }
        return instance;
    }

    private SocketManager()
    {
        databuffer = new DataBuffer();
        socketCenter = GameObject.FindObjectOfType<SocketCenter>();
        // Registered once, since the constructor runs only for the single instance.
        MessageCenter.GetInstance().AddEventListener("Socket_DisConnect", DisConnectEvent);
        try
        {

        }
        catch (Exception e)
        {
            Debug.Log(e.Message + " " + e.StackTrace);
        }
    }

    /// <summary>
    /// Write-only, and must be set before Connect, which resolves it with Dns.GetHostAddresses, so
    /// either a host name or a literal address works.
    /// </summary>
    public string CurrIP
    {
        set{_currIP = value;}
    }

    public int CurrPORT
    {
        set{_currPORT = value;}
    }
    
   /// <summary>
   /// Posts Socket_DisConnect first, then Closed releases the socket; reached from the receive
   /// thread, from failed sends and from a failed Connect2.
   /// </summary>
   public void DisConnect()
   {
        Debug.Log("DisConnect");
        MessageCenter.GetInstance().PostEvent("Socket_DisConnect", null);
        Closed();
    }

    private void DisConnectEvent(object data)
    {
    }

    //断线时执行
    private void disConnectCallBack()
    {
        // Both listeners are added before Connect because Connect's own catch posts
        // Socket_ConnectFail synchronously when the lookup or socket setup throws; listeners added
        // later would miss that event.
        MessageCenter.GetInstance().AddEventListener("Socket_ConnectSuccess", ReconnectSuccess);
        MessageCenter.GetInstance().AddEventListener("Socket_ConnectFail", ReconnectFail);
        Connect();
    }
    
    private void ReconnectSuccess(object obj)
    {
        // Each handler removes both listeners, so one reconnect attempt triggers only one of them
        // and the next attempt starts with a clean set.
        MessageCenter.GetInstance().RemoveEventListener("Socket_ConnectSuccess", ReconnectSuccess);
        MessageCenter.GetInstance().RemoveEventListener("Socket_ConnectFail", ReconnectFail);
        // Waits for the login reply (engine message 2) after reconnecting. ReceiveMessage
        // unsubscribes itself.
        MessageCenter.GetInstance().addObsever(2, Constants.EnergeMsg, ReceiveMessage);//接收服务器消回复
    }

    private void ReconnectFail(object obj)
    {
        MessageCenter.GetInstance().RemoveEventListener("Socket_ConnectSuccess", ReconnectSuccess);
        MessageCenter.GetInstance().RemoveEventListener("Socket_ConnectFail", ReconnectFail);
        DisConnectEvent(null);
    }

    /// <summary>
    /// 重新登陆接收消息
    /// </summary>
    /// <param name="msg">Message.</param>
    private void ReceiveMessage(SocketMessage msg)
    {
        MessageCenter.GetInstance().removeObserver(2, Constants.EnergeMsg, ReceiveMessage);
        ByteBuffer buffer = ByteBuffer.Allocate(msg.data);
        // The reply's first field is a success flag; false takes the same path as a failed
        // reconnect.
        bool suc = buffer.ReadBool();
        if (!suc)
        {
            DisConnectEvent(null);
        }
        else
        {
            Debug.Log("登陆成功");
        }
    }

    /// <summary>
    /// A blocking connect to the fixed constants; unlike Connect it starts no receive thread, shows
    /// no lock screen and posts no success event.
    /// </summary>
    public void Connect2()
    {
        IPAddress ipAddress = IPAddress.Parse(SERVER_IP_CONST);
        clientSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);
        try
        {
            //连接
            clientSocket.Connect(new IPEndPoint(ipAddress,SERVER_PORT_CONST));
            IsConnceted = true;
            Debug.Log("server connection succes");
        }
        catch (Exception e)
        {
            DisConnect();
            clientSocket = null;
            Debug.Log("server connection failed:" + e.StackTrace);
        }
    }

    public void Connect()
    {
        Debug.Log("connect server");
        try
        {
            IAsyncResult asyncConn = null;
            clientSocket = new Socket(AddressFamily.InterNetwork,SocketType.Stream, ProtocolType.Tcp);
            // Throws for an unresolvable or null host; the catch below turns that into
            // Socket_ConnectFail.
            IPAddress[] addressList = Dns.GetHostAddresses(_currIP);
            // A value other than -1 must be set before ShowLockScreen. If waitServerMsgId were
            // still -1, no lock event would be posted for the connect. Both come before
            // BeginConnect, so the callback's hide cannot run first and leave the lock shown.
            waitServerMsgId = 0;
            ShowLockScreen();
            // The socket itself is passed as the async state, so ConnectCallback ends the connect
            // on that exact instance even if clientSocket is later replaced.
            asyncConn = clientSocket.BeginConnect(addressList, _currPORT, ConnectCallback, clientSocket);//连接服务器
        }
        catch (Exception e)
        {
            Debug.Log("建立连接失败" + e.StackTrace);
            MessageCenter.GetInstance().PostEvent("Socket_ConnectFail", null);
        }
    }

    private void ConnectCallback(IAsyncResult iar)
    {
        // Hidden first so the lock raised by Connect clears on both success and failure.
        HideLockScreen();
        try
        {
            Socket mySocket = (Socket) iar.AsyncState;
            Debug.Log("connect回调等待EndConnect");
            mySocket.EndConnect(iar);
            Debug.Log("connect server success");
            IsConnceted = true;
            // The reader thread is started before Socket_ConnectSuccess is posted, so anything
            // that sends as soon as it hears the event already has a reader for the reply;
            // IsBackground keeps it from holding the process open.
            receiveThread = new Thread(new ThreadStart(ReceiveSorket));
            receiveThread.IsBackground = true;
            receiveThread.Start();
            MessageCenter.GetInstance().PostEvent("Socket_ConnectSuccess", null);
        }
        catch (Exception e)
        {
            // Closed nulls clientSocket and receiveThread, so a later Connect starts from fresh
            // fields.
            Closed();
            IsConnceted = false;
            MessageCenter.GetInstance().PostEvent("Socket_ConnectFail", null);
            Debug.Log("connect exception:" + e.StackTrace);
        }
    }

    /// <summary>
    /// Callers set waitServerMsgId first; a value of -1 suppresses the event.
    /// </summary>
    private void ShowLockScreen()
    {
        if (waitServerMsgId == -1)
            return;
        MessageCenter.GetInstance().PostEvent("ShowLockEvent", null);
    }

    private void HideLockScreen()
    {
        // Resetting to -1 makes the hide post once per wait; later matching messages or failures
        // post nothing until a new wait is set.
        if (waitServerMsgId == -1)
            return;
        waitServerMsgId = -1;
        MessageCenter.GetInstance().PostEvent("HideLockEvent", null);
    }

	//接收服务器发过来的信息
	private void ReceiveSorket()
    {
        // Runs until Closed() clears receiveThread, or until a failure or the server's close breaks
        // out. Each exit through DisConnect() raises Socket_DisConnect and closes the socket.
        while (receiveThread !=null)
        {
            if (!clientSocket.Connected || !IsConnceted)
            {
                Debug.Log("Failed to clientSocket server.");
                DisConnect();
                break;
            }
            try
            {
                //每次接收到内容
                byte[] result = new byte[1024];
                // Blocks until bytes arrive, until the peer closes (returning 0), or until Closed
                // closes the socket, which throws into the catch below. One 1024-byte read may
                // hold part of a frame or several frames.
                int receiveNumber = clientSocket.Receive(result);
                Debug.Log("receive server test msg len:" + receiveNumber);
                if (receiveNumber > 0)
                {
                    databuffer.addBuffer(result, receiveNumber);
                    byte[] dataByte;
                    do
                    {
                        // Drains whatever getData yields until it returns null or an empty array,
                        // so one read can produce several messages.
                        dataByte = databuffer.getData();
                        if (dataByte != null && dataByte.Length > 0)
                        {
                            // The lock is on the list object, so appends from this thread are
                            // serialized with any other code that locks the same list.
                            lock (MessageCenter.GetInstance().MsgList)
                            {
                                SocketMessage msg = BuffToMsg(dataByte);
                                MessageCenter.GetInstance().MsgList.Add(msg);
                                // Example: after SendNullEngineMessage(5, 6), waitServerMsgId is 6
                                // and a message with id 6 hides the lock; a CommonNotifyMsg hides
                                // it whatever is awaited.
                                if (msg.msgId == waitServerMsgId || msg.msgId == Constants.CommonNotifyMsg)
                                {
                                    HideLockScreen();
                                }
                            }
                        }
                    } while (dataByte != null && dataByte.Length > 0);
                }
                else
                {
                    // 0 bytes: the server closed the connection.
                    DisConnect();
                    break;
                }
            }
            catch (Exception e)
            {
                Debug.logger.Log(e.Message);
                Debug.logger.Log(e.Source);
                Debug.Log("recieve:" + e.StackTrace);
                DisConnect();
                break;
            }
        }
      
    }

   /// <summary>
   /// Parses one frame: a header of Constants.newHeadSize bytes decoded by HeadInfo, then exactly
   /// head.Len body bytes. Returns null when the frame is shorter than the header or than the
   /// announced body; a length of zero or less yields a message with null data.
   /// </summary>
   public SocketMessage BuffToMsg(byte[] frame)
    {
        MemoryStream ms = new MemoryStream(frame);
        byte[] headBytes = new byte[Constants.newHeadSize];
        if (ms.Read(headBytes, 0, headBytes.Length) != headBytes.Length)
        {
            Debug.Log("head size error");
            return null;
        }
        HeadInfo head = new HeadInfo(headBytes);
        if (head.Len > 0)
        {
            byte[] dataBuff = new byte[head.Len];
            int dataLen = ms.Read(dataBuff, 0, dataBuff.Length);
            if (dataLen == head.Len)
            {
                return new SocketMessage(head.Type, head.Tag, dataBuff);
            }
        }
        else
        {
            return new SocketMessage(head.Type, head.Tag, null);
        }
        return null;

    }
    
    /// <summary>
    /// Writes the frame in this order: key_1 byte, key_2 short, key_3 int, msgType byte, msgId
    /// short, body length int, then the body. A null buffer gives length 0 and a header-only frame.
    /// </summary>
    byte[] DataToSocketBuf(short msgId, byte[] buffer, int msgType)
    {
        int bufLen = 0;
        if (buffer != null)
        {
            bufLen = buffer.Length;
        }
        ByteBuffer sendByteBuf = ByteBuffer.Allocate(Constants.newHeadSize + bufLen);
        sendByteBuf.WriteByte(Constants.key_1);
        sendByteBuf.WriteShort(Constants.key_2);
        sendByteBuf.WriteInt(Constants.key_3);
        sendByteBuf.WriteByte((byte)msgType);
        sendByteBuf.WriteShort(msgId);
        sendByteBuf.WriteInt(bufLen);
        if (buffer != null)
        {
            sendByteBuf.WriteBytes(buffer);
        }
        
        return sendByteBuf.ToArray();
        
    }


    public void DebugSocket(short msgId, byte[] buff)
        {
        }



    //回调
    private void SendCallback(IAsyncResult asyncSend)
    {
        try
        {
            // Casts the state back to the socket handed to BeginSend; if that throws, the wait
            // lock is hidden so the screen is not left blocked.
            Socket mSocket = (Socket)asyncSend.AsyncState;
        }
        catch (Exception e)
        {
            Debug.Log("send msg exception:" + e.StackTrace);
            HideLockScreen();
        }
    }


	//发送消息中转
    private void SendMessage(short msgId, byte[] buff, int msgType, int recieveMsgId)
    {
        // A null or unconnected socket counts as a lost connection: Socket_DisConnect is posted
        // and nothing is sent, so no lock is shown.
        if (clientSocket == null || !clientSocket.Connected)
        {
            Debug.Log("clienSocket not connetct");
            DisConnect();
            return;
        }
        //-----------------协议
        byte[] sendBytes = DataToSocketBuf(msgId, buff,msgType);

        if (sendBytes != null && sendBytes.Length > 0)
        {
            try
            {
                // waitServerMsgId is set before ShowLockScreen, which checks it, and before
                // BeginSend, so a reply the receive thread reads early already matches; -1 sends
                // without waiting.
                if (recieveMsgId != -1)
                {
                    waitServerMsgId = recieveMsgId;
                    ShowLockScreen();
                }
                IAsyncResult sendIar = clientSocket.BeginSend(sendBytes, 0, sendBytes.Length, 0, SendCallback,
                    clientSocket);//发送信息
            }
            catch
            {
                Debug.Log("send message error");
                HideLockScreen();
                DisConnect();
            }
        }
        else
        {
            Debug.Log("socketBuffer error");
        }
    }

    /// <summary>
    /// 发送网络消息
    /// </summary>
    /// <param name="msgId">消息号.</param>
    /// <param name="msgType">消息的类型 1：引擎消息   2：游戏消息.</param>
    /// <param name="recieveMsgId">等待回复的消息号.</param>
    public void SendMessage(short msgId, int msgType, short recieveMsgId)
    {
        // A null body resolves to the private sender and produces a header-only frame.
        SendMessage(msgId, null, msgType, recieveMsgId);
    }

    public void SendGameMessage(short msgId, LuaByteBuffer data, short recieveMsgId)
    {
        // Passes the Lua buffer's bytes unchanged through the byte[] overload.
        SendMessage(msgId, Constants.GameMsg, data.buffer, recieveMsgId);
    }

    public void SendEngineMessage(short msgId, LuaInterface.LuaByteBuffer data, short recieveMsgId)
    {
        SendMessage(msgId, Constants.EnergeMsg, data.buffer, recieveMsgId);
    }

    public void SendNullEngineMessage(short msgId, short recieveMsgId)
    {
        SendMessage(msgId, Constants.EnergeMsg,recieveMsgId);
    }
    public void SendOneByteEngineMessage(short msgId, short recieveMsgId)
    {
        // The (byte) cast selects the byte overload, which sends a one-byte body holding 0.
        SendMessage(msgId, Constants.EnergeMsg, (byte)(0), recieveMsgId);
    }

#region 发送1
    /// <summary> 发送1 </summary>
    /// <param name="msgId">消息编号.</param>
    /// <param name="sData">消息值.</param>
    public void SendMessage(short msgId, int msgType, short sData, short recieveMsgId)
    {
        // Example: 258 gives 02 01 on a little-endian machine; reversing it to 01 02 puts the most
        // significant byte first.
        byte[] byteArr = BitConverter.GetBytes(sData);

        if (BitConverter.IsLittleEndian)
            Array.Reverse(byteArr);

        SendMessage(msgId, byteArr, msgType, recieveMsgId);
    }
#endregion

#region 发送非字符串
    /// <summary> 发送2 </summary>
    /// <param name="msgId">消息编号.</param>
    /// <param name="iData">消息值.</param>
    public void SendMessage(short msgId, int msgType, int iData, short recieveMsgId)
    {
        // Four bytes, reversed on little-endian machines so the most significant byte goes first.
        byte[] byteArr = BitConverter.GetBytes(iData);

        if (BitConverter.IsLittleEndian)
            Array.Reverse(byteArr);

        SendMessage(msgId, byteArr, msgType, recieveMsgId);
    }
    /// <summary> 发送3 </summary>
    /// <param name="msgId">消息编号.</param>
    /// <param name="lData">消息值.</param>
    public void SendMessage(short msgId, int msgType, long lData, short recieveMsgId)
    {
        byte[] byteArr = BitConverter.GetBytes(lData);

        if (BitConverter.IsLittleEndian)
            Array.Reverse(byteArr);

        SendMessage(msgId, byteArr, msgType, recieveMsgId);
    }
    /// <summary> 发送4 </summary>
    /// <param name="msgId">消息编号.</param>
    /// <param name="dData">消息值.</param>
    public void SendMessage(short msgId, int msgType, double dData, short recieveMsgId)
    {
        Debug.Log("send double msg");
        // The 8 bytes of the IEEE 754 value, reversed to big-endian like the integer overloads.
        byte[] byteArr = BitConverter.GetBytes(dData);

        if (BitConverter.IsLittleEndian)
            Array.Reverse(byteArr);

        SendMessage(msgId, byteArr, msgType, recieveMsgId);
    }
    /// <summary> 发送5 </summary>
    /// <param name="msgId">消息编号.</param>
    /// <param name="bData">消息值.</param>
    public void SendMessage(short msgId, int msgType, bool bData, short recieveMsgId)
    {
        Debug.Log("send boo msg");
        // GetBytes(bool) yields a single byte (1 or 0), so byte order does not apply.
        byte[] byteArr = BitConverter.GetBytes(bData);

        SendMessage(msgId, byteArr, msgType, recieveMsgId);
    }
#endregion

#region 发送字符串
    /// <summary> 发送6 </summary>
    /// <param name="msgId">消息编号.</param>
    /// <param name="strData">消息值.</param>
    public void SendMessage(short msgId, int msgType, string strData, short recieveMsgId)
    {
        // The body is a 2-byte big-endian length followed by the UTF-8 bytes, and the length
        // counts bytes, not characters. Example: "ab" becomes 00 02 61 62. A null string throws
        // here, before anything is sent.
        byte[] byteArr = System.Text.Encoding.UTF8.GetBytes(strData);
        byte[] body = new byte[byteArr.Length + 2];
        byte[] byteArrLen = System.BitConverter.GetBytes((short)(byteArr.Length));

        if (BitConverter.IsLittleEndian)
            Array.Reverse(byteArrLen);
        Array.Copy(byteArrLen, 0, body, 0, byteArrLen.Length);
        Array.Copy(byteArr, 0, body, byteArrLen.Length, byteArr.Length);
        SendMessage(msgId, body, msgType, recieveMsgId);
    }
#endregion

    /// <summary> 发送7 一个有效内容的byte</summary>
    /// <param name="msgId">消息编号.</param>
    /// <param name="buff">消息值.</param>
    public void SendMessage(short msgId, int msgType, byte buff, short recieveMsgId)
    {
        byte[] buffbyte = new byte[1];
        buffbyte[0] = buff;
        SendMessage(msgId, msgType, buffbyte, recieveMsgId);
    }

	//发送字节数组
	public void SendMessage(short msgId, int msgType, byte[] buff, short recieveMsgId)
    {
        // Only reorders the arguments for the private sender; buff may be null.
        SendMessage(msgId, buff, msgType, recieveMsgId);
    }

    /// <summary>
    /// socket主动关闭并释放资源
    /// </summary>
    public void Closed()
    {
        Debug.Log("clientSocket.Close()");
        // Cleared first so the receive loop's IsConnceted check also stops it.
        IsConnceted = false;
        // Clearing the field stops the receive loop at its next check. The thread is not
        // interrupted; a Receive that is already blocked fails when the socket is closed below.
        if (receiveThread != null)
        {
            receiveThread = null;
        }
        if (clientSocket != null)
        {
            clientSocket.Close();
            clientSocket = null;
        }
    }


    /// <summary>
    /// 是否已经连接socket 服务器
    /// </summary>
    public bool isSocketConnect()
    {
        if (clientSocket == null)
        {
            return false;
        }
        // Connected reports the state as of the last send or receive, so a dropped peer can still
        // read true until the next I/O fails.
        return clientSocket.Connected;
    }
}
