/*
 * Exposes SocketManager to Lua as a class whose base is object. GetInstance is the only static
 * entry and takes no arguments. The other functions are instance calls, with self at slot 1 and
 * their arguments from slot 2 on. Each runs through WrapHelper, which checks the exact argument
 * count and turns a C# exception into a Lua error. CurrIP and CurrPORT are registered with setters
 * only.
 */
using System;
using LuaInterface;

/// <summary>
/// SocketManager for Lua: SocketManager.GetInstance(), then sm.CurrIP/CurrPORT (write only),
/// sm:Connect(), sm:SendGameMessage(msgId, bodyString, replyId), ...
/// </summary>
public class SocketManagerWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(SocketManager), typeof(object));
		L.RegFunction("GetInstance", GetInstance);
		L.RegFunction("Connect", Connect);
		L.RegFunction("DisConnect", DisConnect);
		L.RegFunction("Closed", Closed);
		L.RegFunction("isSocketConnect", isSocketConnect);
		L.RegFunction("SendGameMessage", SendGameMessage);
		L.RegFunction("SendEngineMessage", SendEngineMessage);
		L.RegFunction("SendNullEngineMessage", SendNullEngineMessage);
		L.RegFunction("SendOneByteEngineMessage", SendOneByteEngineMessage);
		L.RegVar("CurrIP", null, set_CurrIP);
		L.RegVar("CurrPORT", null, set_CurrPORT);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetInstance(IntPtr L) { return WrapHelper.Static(L, 0, () => SocketManager.GetInstance()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Connect(IntPtr L) { return WrapHelper.Method<SocketManager>(L, 1, o => o.Connect()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int DisConnect(IntPtr L) { return WrapHelper.Method<SocketManager>(L, 1, o => o.DisConnect()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Closed(IntPtr L) { return WrapHelper.Method<SocketManager>(L, 1, o => o.Closed()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int isSocketConnect(IntPtr L) { return WrapHelper.Method<SocketManager>(L, 1, o => o.isSocketConnect()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SendGameMessage(IntPtr L)
	{
		// The count of 4 is self, message id, body and reply id. Both ids are Lua numbers cast to
		// short, so 1001.7 arrives as 1001. The body read at slot 3 is wrapped in a new
		// LuaByteBuffer.
		return WrapHelper.Method<SocketManager>(L, 4, o => o.SendGameMessage(WrapHelper.Short(L, 2), new LuaByteBuffer(ToLua.CheckByteBuffer(L, 3)), WrapHelper.Short(L, 4)));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SendEngineMessage(IntPtr L)
	{
		return WrapHelper.Method<SocketManager>(L, 4, o => o.SendEngineMessage(WrapHelper.Short(L, 2), new LuaByteBuffer(ToLua.CheckByteBuffer(L, 3)), WrapHelper.Short(L, 4)));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SendNullEngineMessage(IntPtr L)
	{
		// There is no body here: the count of 3 is self plus the two numbers at slots 2 and 3,
		// both cast to short.
		return WrapHelper.Method<SocketManager>(L, 3, o => o.SendNullEngineMessage(WrapHelper.Short(L, 2), WrapHelper.Short(L, 3)));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SendOneByteEngineMessage(IntPtr L)
	{
		return WrapHelper.Method<SocketManager>(L, 3, o => o.SendOneByteEngineMessage(WrapHelper.Short(L, 2), WrapHelper.Short(L, 3)));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_CurrIP(IntPtr L) { return WrapHelper.Set<SocketManager>(L, "CurrIP", o => o.CurrIP = ToLua.CheckString(L, 2)); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_CurrPORT(IntPtr L) { return WrapHelper.Set<SocketManager>(L, "CurrPORT", o => o.CurrPORT = WrapHelper.Int(L, 2)); }
}
