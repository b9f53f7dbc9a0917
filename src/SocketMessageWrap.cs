using System;
using LuaInterface;

/// <summary>
/// What a DeelMessage handler in Lua reads from a SocketMessage: type, msgId and buffer (the body
/// as a Lua string).
/// </summary>
public class SocketMessageWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(SocketMessage), typeof(object));
		L.RegVar("type", get_type, null);
		L.RegVar("msgId", get_msgId, null);
		L.RegVar("buffer", get_buffer, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_type(IntPtr L) { return WrapHelper.Get<SocketMessage>(L, "type", o => o.type); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_msgId(IntPtr L) { return WrapHelper.Get<SocketMessage>(L, "msgId", o => o.msgId); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_buffer(IntPtr L) { return WrapHelper.Get<SocketMessage>(L, "buffer", o => o.buffer); }
}
