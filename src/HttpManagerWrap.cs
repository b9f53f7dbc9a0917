/// <summary>
/// Exposes HttpManager to Lua through ToLua. Register builds a Lua class from the static callbacks
/// below. Each callback reads its arguments from the Lua stack, converts them to C# values, calls
/// the matching HttpManager member and returns how many results it pushed. The four send functions
/// take the same arguments (manager, message id, byte payload, reply callback), so a change to one
/// usually belongs in all four. The static instance field is shared with Lua through a getter and
/// setter pair.
/// </summary>
public class HttpManagerWrap
{
	public HttpManagerWrap()
	{
	}
	public static void Register(LuaInterface.LuaState L)
	{
		// BeginClass must come before every RegFunction and RegVar, and EndClass must close the
		// class. Passing MonoBehaviour as the base links this Lua class to the one registered for
		// that type.
		L.BeginClass(typeof(HttpManager), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("SendHttpLoginMessage", new LuaInterface.LuaCSFunction(HttpManagerWrap.SendHttpLoginMessage));
		L.RegFunction("SendHttpLobbyMessage", new LuaInterface.LuaCSFunction(HttpManagerWrap.SendHttpLobbyMessage));
		L.RegFunction("SendHttpChatMessage", new LuaInterface.LuaCSFunction(HttpManagerWrap.SendHttpChatMessage));
		L.RegFunction("SendHttpLogMessage", new LuaInterface.LuaCSFunction(HttpManagerWrap.SendHttpLogMessage));
		L.RegFunction("LoadWanGuanPath", new LuaInterface.LuaCSFunction(HttpManagerWrap.LoadWanGuanPath));
		// __eq and __tostring are Lua metamethods, so == between two wrapped objects and
		// tostring() in Lua both run these callbacks.
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(HttpManagerWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// Reading instance in Lua runs get_instance, and assigning to it runs set_instance.
		L.RegVar("instance", new LuaInterface.LuaCSFunction(HttpManagerWrap.get_instance), new LuaInterface.LuaCSFunction(HttpManagerWrap.set_instance));
		L.EndClass();
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SendHttpLoginMessage(System.IntPtr L)
	{
		try
		{
			// Four arguments are required because Lua passes the manager first. A call written as
			// manager:SendHttpLoginMessage(id, bytes, cb) arrives as four stack slots.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			HttpManager httpManager = (HttpManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(HttpManager));
			// luaL_checknumber returns a double and the cast drops the fraction, so 12.9 becomes
			// message id 12.
			short msgId = (short)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			LuaInterface.LuaByteBuffer msg = new LuaInterface.LuaByteBuffer(LuaInterface.ToLua.CheckByteBuffer(L, 3));
			DeelMessage func = null;
			LuaInterface.LuaTypes luaTypes = LuaInterface.LuaDLL.lua_type(L, 4);
			// A Lua function is wrapped into a DeelMessage delegate by DelegateFactory. Any other
			// value goes to CheckObject, which raises a Lua error unless the value is a
			// DeelMessage.
			if (luaTypes != LuaInterface.LuaTypes.LUA_TFUNCTION)
			{
				func = (DeelMessage)LuaInterface.ToLua.CheckObject(L, 4, typeof(DeelMessage));
			}
			else
			{
				LuaInterface.LuaFunction luaFunc = LuaInterface.ToLua.ToLuaFunction(L, 4);
				func = (DelegateFactory.CreateDelegate(typeof(DeelMessage), luaFunc) as DeelMessage);
			}
			httpManager.SendHttpLoginMessage(msgId, msg, func);
			// Returning 0 tells Lua this call produces no results.
			return 0;
		}
		catch (System.Exception e)
		{
			// toluaL_exception turns the C# exception into a Lua error so it does not escape into
			// native code.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SendHttpLobbyMessage(System.IntPtr L)
	{
		try
		{
			// The argument checks and conversions match SendHttpLoginMessage. Only the HttpManager
			// method called at the end differs.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			HttpManager httpManager = (HttpManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(HttpManager));
			short msgId = (short)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			LuaInterface.LuaByteBuffer msg = new LuaInterface.LuaByteBuffer(LuaInterface.ToLua.CheckByteBuffer(L, 3));
			DeelMessage func = null;
			LuaInterface.LuaTypes luaTypes = LuaInterface.LuaDLL.lua_type(L, 4);
			if (luaTypes != LuaInterface.LuaTypes.LUA_TFUNCTION)
			{
				func = (DeelMessage)LuaInterface.ToLua.CheckObject(L, 4, typeof(DeelMessage));
			}
			else
			{
				LuaInterface.LuaFunction luaFunc = LuaInterface.ToLua.ToLuaFunction(L, 4);
				func = (DelegateFactory.CreateDelegate(typeof(DeelMessage), luaFunc) as DeelMessage);
			}
			httpManager.SendHttpLobbyMessage(msgId, msg, func);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SendHttpChatMessage(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			HttpManager httpManager = (HttpManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(HttpManager));
			short msgId = (short)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			LuaInterface.LuaByteBuffer msg = new LuaInterface.LuaByteBuffer(LuaInterface.ToLua.CheckByteBuffer(L, 3));
			DeelMessage func = null;
			LuaInterface.LuaTypes luaTypes = LuaInterface.LuaDLL.lua_type(L, 4);
			if (luaTypes != LuaInterface.LuaTypes.LUA_TFUNCTION)
			{
				func = (DeelMessage)LuaInterface.ToLua.CheckObject(L, 4, typeof(DeelMessage));
			}
			else
			{
				LuaInterface.LuaFunction luaFunc = LuaInterface.ToLua.ToLuaFunction(L, 4);
				func = (DelegateFactory.CreateDelegate(typeof(DeelMessage), luaFunc) as DeelMessage);
			}
			httpManager.SendHttpChatMessage(msgId, msg, func);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SendHttpLogMessage(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			HttpManager httpManager = (HttpManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(HttpManager));
			short msgId = (short)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			LuaInterface.LuaByteBuffer msg = new LuaInterface.LuaByteBuffer(LuaInterface.ToLua.CheckByteBuffer(L, 3));
			DeelMessage func = null;
			LuaInterface.LuaTypes luaTypes = LuaInterface.LuaDLL.lua_type(L, 4);
			if (luaTypes != LuaInterface.LuaTypes.LUA_TFUNCTION)
			{
				func = (DeelMessage)LuaInterface.ToLua.CheckObject(L, 4, typeof(DeelMessage));
			}
			else
			{
				LuaInterface.LuaFunction luaFunc = LuaInterface.ToLua.ToLuaFunction(L, 4);
				func = (DelegateFactory.CreateDelegate(typeof(DeelMessage), luaFunc) as DeelMessage);
			}
			httpManager.SendHttpLogMessage(msgId, msg, func);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int LoadWanGuanPath(System.IntPtr L)
	{
		try
		{
			// Only the manager is passed, as in the call manager:LoadWanGuanPath(), so the count
			// is one.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			HttpManager httpManager = (HttpManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(HttpManager));
			httpManager.LoadWanGuanPath();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// ToObject does no type check, so a non-Unity value makes this cast throw, and the
			// catch reports it as a Lua error. Unity's overloaded == also treats a destroyed
			// object as equal to null.
			UnityEngine.Object lhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			bool b = lhs == rhs;
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_instance(System.IntPtr L)
	{
		try
		{
			// Pushes the current static value, which is whatever was last assigned in C# or
			// through set_instance.
			LuaInterface.ToLua.Push(L, HttpManager.instance);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_instance(System.IntPtr L)
	{
		try
		{
			// A field setter receives the owner at index 1 and the new value at index 2, so only
			// index 2 is read.
			HttpManager instance = (HttpManager)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(HttpManager));
			HttpManager.instance = instance;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
