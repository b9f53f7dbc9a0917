/*
 * Holds one message's raw bytes with a LuaByteBuffer over them, plus its type and id.
 */
using UnityEngine;
using LuaInterface;

public class SocketMessage
{
	public int type;	// 0 客户端->服务器  1 Lua 引擎通讯 2  游戏服务器
	public int msgId;
	public byte[] data;

    public LuaByteBuffer buffer;

    public SocketMessage(int type, int id, byte[] buf)
    {
		this.type = type;
		this.msgId = id;
        this.data = buf;
        this.buffer = new LuaByteBuffer(buf);
    }

    /// <summary>
    /// Leaves type and msgId at 0.
    /// </summary>
    public SocketMessage(byte[] buf)
    {
        this.data = buf;
        this.buffer = new LuaByteBuffer(buf);
    }
}
