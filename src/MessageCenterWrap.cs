/*
 * Publishes MessageCenter to Lua: a shared instance from GetInstance, observer registration keyed
 * by numeric message types, listener registration keyed by event names, event posting, an
 * UpdateMessage call and read/write access to MsgList. Every method binding checks the exact
 * argument count, reads self from stack slot 1, converts the remaining Lua values and forwards
 * them to the C# method of the same name. Callback arguments accept either an existing delegate
 * object or a plain Lua function, which DelegateFactory wraps in the needed delegate type.
 * Exceptions are turned into Lua errors instead of escaping the callback.
 */
using System;
using LuaInterface;

public class MessageCenterWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(MessageCenter), typeof(object), null);
		L.RegFunction("GetInstance", new LuaCSFunction(MessageCenterWrap.GetInstance));
		// The registered strings are the names Lua sees and must be used exactly as spelled, for
		// example the game add is addGameObsever while its removal is removeGameObserver.
		L.RegFunction("addGameObsever", new LuaCSFunction(MessageCenterWrap.addGameObsever));
		L.RegFunction("removeGameObserver", new LuaCSFunction(MessageCenterWrap.removeGameObserver));
		L.RegFunction("addEngineObsever", new LuaCSFunction(MessageCenterWrap.addEngineObsever));
		L.RegFunction("removeEngineObsever", new LuaCSFunction(MessageCenterWrap.removeEngineObsever));
		L.RegFunction("addObsever", new LuaCSFunction(MessageCenterWrap.addObsever));
		L.RegFunction("removeObserver", new LuaCSFunction(MessageCenterWrap.removeObserver));
		L.RegFunction("AddEventListener", new LuaCSFunction(MessageCenterWrap.AddEventListener));
		L.RegFunction("RemoveEventListener", new LuaCSFunction(MessageCenterWrap.RemoveEventListener));
		L.RegFunction("PostEvent", new LuaCSFunction(MessageCenterWrap.PostEvent));
		L.RegFunction("UpdateMessage", new LuaCSFunction(MessageCenterWrap.UpdateMessage));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// Registers MsgList as a property: reading center.MsgList runs get_MsgList and assigning
		// to it runs set_MsgList.
		L.RegVar("MsgList", new LuaCSFunction(MessageCenterWrap.get_MsgList), new LuaCSFunction(MessageCenterWrap.set_MsgList));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetInstance(IntPtr L)
	{
		try
		{
			// Zero arguments means Lua calls this with a dot, MessageCenter.GetInstance(), not
			// with a colon.
			ToLua.CheckArgsCount(L, 0);
			MessageCenter messageCenter = MessageCenter.GetInstance();
			ToLua.PushObject(L, messageCenter);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int addGameObsever(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			// luaL_checknumber raises a Lua error for a non-number and returns a double; the cast
			// truncates toward zero, so 3.9 becomes message type 3 and -2.5 becomes -2.
			int msgType = (int)LuaDLL.luaL_checknumber(L, 2);
			DeelMessage o = null;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 3);
			// Branching on the Lua type lets scripts pass either a bare function or a delegate
			// already created on the C# side; any other value fails the CheckObject type check
			// with a Lua error.
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				o = (DeelMessage)ToLua.CheckObject(L, 3, typeof(DeelMessage));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				// The Lua function is bound into a DeelMessage so the C# side can invoke it like
				// any other delegate.
				o = (DelegateFactory.CreateDelegate(typeof(DeelMessage), func) as DeelMessage);
			}
			messageCenter.addGameObsever(msgType, o);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int removeGameObserver(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			// Same argument order and conversions as addGameObsever: self, message type, then
			// callback.
			int msgType = (int)LuaDLL.luaL_checknumber(L, 2);
			DeelMessage o = null;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 3);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				o = (DeelMessage)ToLua.CheckObject(L, 3, typeof(DeelMessage));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				// Removal passes MessageCenter whatever delegate this conversion yields; whether
				// it matches a registered one is decided inside removeGameObserver.
				o = (DelegateFactory.CreateDelegate(typeof(DeelMessage), func) as DeelMessage);
			}
			messageCenter.removeGameObserver(msgType, o);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int addEngineObsever(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			int msgType = (int)LuaDLL.luaL_checknumber(L, 2);
			DeelMessage o = null;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 3);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				o = (DeelMessage)ToLua.CheckObject(L, 3, typeof(DeelMessage));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				o = (DelegateFactory.CreateDelegate(typeof(DeelMessage), func) as DeelMessage);
			}
			// Argument handling is identical to the game-observer bindings; only the MessageCenter
			// method called differs.
			messageCenter.addEngineObsever(msgType, o);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int removeEngineObsever(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			int msgType = (int)LuaDLL.luaL_checknumber(L, 2);
			DeelMessage o = null;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 3);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				o = (DeelMessage)ToLua.CheckObject(L, 3, typeof(DeelMessage));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				o = (DelegateFactory.CreateDelegate(typeof(DeelMessage), func) as DeelMessage);
			}
			messageCenter.removeEngineObsever(msgType, o);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int addObsever(IntPtr L)
	{
		try
		{
			// Four arguments: self, a numeric type, a numeric message type and the callback, so
			// the callback is read from slot 4 rather than 3.
			ToLua.CheckArgsCount(L, 4);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			int type = (int)LuaDLL.luaL_checknumber(L, 2);
			// Both numbers truncate independently, e.g. Lua values 1.5 and 7.2 arrive as type 1
			// and message type 7.
			int msgType = (int)LuaDLL.luaL_checknumber(L, 3);
			DeelMessage o = null;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 4);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				o = (DeelMessage)ToLua.CheckObject(L, 4, typeof(DeelMessage));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 4);
				o = (DelegateFactory.CreateDelegate(typeof(DeelMessage), func) as DeelMessage);
			}
			messageCenter.addObsever(type, msgType, o);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int removeObserver(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 4);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			int type = (int)LuaDLL.luaL_checknumber(L, 2);
			int msgType = (int)LuaDLL.luaL_checknumber(L, 3);
			DeelMessage o = null;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 4);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				o = (DeelMessage)ToLua.CheckObject(L, 4, typeof(DeelMessage));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 4);
				o = (DelegateFactory.CreateDelegate(typeof(DeelMessage), func) as DeelMessage);
			}
			messageCenter.removeObserver(type, msgType, o);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int AddEventListener(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			// Named-event listeners take a string key and an EventCallbeck callback instead of a
			// number and a DeelMessage, but the function-or-delegate handling is the same.
			string eventName = ToLua.CheckString(L, 2);
			EventCallbeck o = null;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 3);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				o = (EventCallbeck)ToLua.CheckObject(L, 3, typeof(EventCallbeck));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				o = (DelegateFactory.CreateDelegate(typeof(EventCallbeck), func) as EventCallbeck);
			}
			messageCenter.AddEventListener(eventName, o);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int RemoveEventListener(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			string eventName = ToLua.CheckString(L, 2);
			EventCallbeck o = null;
			LuaTypes luaTypes = LuaDLL.lua_type(L, 3);
			if (luaTypes != LuaTypes.LUA_TFUNCTION)
			{
				o = (EventCallbeck)ToLua.CheckObject(L, 3, typeof(EventCallbeck));
			}
			else
			{
				LuaFunction func = ToLua.ToLuaFunction(L, 3);
				o = (DelegateFactory.CreateDelegate(typeof(EventCallbeck), func) as EventCallbeck);
			}
			messageCenter.RemoveEventListener(eventName, o);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int PostEvent(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 3);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			string eventName = ToLua.CheckString(L, 2);
			// ToVarObject accepts any Lua value at slot 3, so the event payload is not limited to
			// one C# type; the converted value goes straight to PostEvent.
			object data = ToLua.ToVarObject(L, 3);
			messageCenter.PostEvent(eventName, data);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int UpdateMessage(IntPtr L)
	{
		try
		{
			// Only self is taken; each call runs MessageCenter.UpdateMessage once and returns
			// nothing to Lua.
			ToLua.CheckArgsCount(L, 1);
			MessageCenter messageCenter = (MessageCenter)ToLua.CheckObject(L, 1, typeof(MessageCenter));
			messageCenter.UpdateMessage();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_MsgList(IntPtr L)
	{
		// o is declared outside the try so the catch can tell a nil receiver apart from other
		// failures.
		object o = null;
		try
		{
			// ToObject does no type check, unlike CheckObject, so a receiver of the wrong type
			// fails at the cast below and is reported with the exception's own message.
			o = ToLua.ToObject(L, 1);
			MessageCenter messageCenter = (MessageCenter)o;
			System.Collections.Generic.List<SocketMessage> msgList = messageCenter.MsgList;
			// The list is pushed to Lua as a C# List userdata, not converted into a Lua table.
			ToLua.PushObject(L, msgList);
			return 1;
		}
		catch (Exception e)
		{
			// Example: reading MsgList on a nil value leaves o null, so the error reads "attempt
			// to index MsgList on a nil value"; any other failure keeps e.Message.
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index MsgList on a nil value");
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_MsgList(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			MessageCenter messageCenter = (MessageCenter)o;
			// Slot 2 must hold a List<SocketMessage> object; any other value fails the type check
			// with a Lua error.
			System.Collections.Generic.List<SocketMessage> msgList = (System.Collections.Generic.List<SocketMessage>)ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<SocketMessage>));
			messageCenter.MsgList = msgList;
			return 0;
		}
		catch (Exception e)
		{
			// Uses the same message scheme as the getter, including the word "index" for an
			// assignment on nil.
			return LuaDLL.toluaL_exception(L, e, (o != null) ? e.Message : "attempt to index MsgList on a nil value");
		}
	}
}
