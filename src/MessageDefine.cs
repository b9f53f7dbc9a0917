/// <summary>
/// 引擎消息号
/// </summary>
public enum MessageDefine
{
    BROADCAST_DISCONNECT = 4,
    BROADCAST_MESSAGE = 5,
    MY_PONG = 400,
}

/// <summary>
/// 网络消息回调
/// </summary>
public delegate void DeelMessage(SocketMessage msg);

/// <summary>
/// 事件回调
/// </summary>
public delegate void EventCallbeck(object data);
