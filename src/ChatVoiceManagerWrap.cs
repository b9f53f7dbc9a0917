/*
 * Makes ChatVoiceManager callable from Lua. Register binds thirteen forwarding methods, equality
 * and string metamethods, the static instance field and the per-object use flag. The forwarding
 * callbacks check the exact argument count, take the receiver from slot 1 and pass their remaining
 * arguments through in slot order. None of them pushes a result, so each returns 0. The use
 * accessors declare the receiver outside the try block, which lets their error path tell a nil
 * receiver apart from any other failure.
 */
using System;
using LuaInterface;

public class ChatVoiceManagerWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(ChatVoiceManager), typeof(UnityEngine.MonoBehaviour));
		L.RegFunction("YunVaInit", YunVaInit);
		L.RegFunction("YunVaLogin", YunVaLogin);
		L.RegFunction("YunVaLogout", YunVaLogout);
		L.RegFunction("RecordStartRequest", RecordStartRequest);
		L.RegFunction("RecordStopRequest", RecordStopRequest);
		L.RegFunction("PlayRecordByPath", PlayRecordByPath);
		L.RegFunction("PlayRecordByUrl", PlayRecordByUrl);
		L.RegFunction("PlayRecord", PlayRecord);
		L.RegFunction("UploadFile", UploadFile);
		L.RegFunction("DownloadFile", DownloadFile);
		L.RegFunction("ImRecordVolume", ImRecordVolume);
		L.RegFunction("StopRecord", StopRecord);
		L.RegFunction("SpecialFunc", SpecialFunc);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.RegVar("instance", get_instance, set_instance);
		// use is an instance member read through the object in slot 1. instance is reached through
		// the static field on the class.
		L.RegVar("use", get_use, set_use);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int YunVaInit(System.IntPtr L)
	{
		try
		{
			// YunVaInit, YunVaLogin, YunVaLogout, both record requests and StopRecord take only
			// the receiver, so calling them with any extra argument fails the count check.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			obj.YunVaInit();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int YunVaLogin(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			obj.YunVaLogin();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int YunVaLogout(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			obj.YunVaLogout();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int RecordStartRequest(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			obj.RecordStartRequest();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int RecordStopRequest(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			obj.RecordStopRequest();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int PlayRecordByPath(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.PlayRecordByPath(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int PlayRecordByUrl(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.PlayRecordByUrl(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int PlayRecord(System.IntPtr L)
	{
		try
		{
			// PlayRecord needs two strings, in slots 2 and 3, while PlayRecordByPath and
			// PlayRecordByUrl above each take a single one.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
			System.String arg1 = LuaInterface.ToLua.CheckString(L, 3);
			obj.PlayRecord(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int UploadFile(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.UploadFile(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int DownloadFile(System.IntPtr L)
	{
		try
		{
			// The three strings are read from slots 2, 3 and 4 and forwarded positionally, so the
			// Lua argument order must match the C# parameter order.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
			System.String arg1 = LuaInterface.ToLua.CheckString(L, 3);
			System.String arg2 = LuaInterface.ToLua.CheckString(L, 4);
			obj.DownloadFile(arg0, arg1, arg2);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ImRecordVolume(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			// ToVarObject converts whatever Lua value sits in slot 2 with no type check, so
			// ImRecordVolume itself has to handle the value it receives.
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			obj.ImRecordVolume(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int StopRecord(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			obj.StopRecord();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SpecialFunc(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ChatVoiceManager obj = (ChatVoiceManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ChatVoiceManager));
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.SpecialFunc(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_instance(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.Push(L, ChatVoiceManager.instance);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_use(System.IntPtr L)
	{
		// o is declared before the try so the catch can see whether slot 1 produced an object.
		object o = null;

		try
		{
			// There is no count or type check here. A receiver of another type fails at the cast,
			// and a nil receiver throws when use is read.
			o = LuaInterface.ToLua.ToObject(L, 1);
			ChatVoiceManager obj = (ChatVoiceManager)o;
			System.Boolean ret = obj.use;
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			// A null receiver gets the fixed message about indexing use on a nil value; any other
			// failure keeps the exception's own message.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index use on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_instance(System.IntPtr L)
	{
		try
		{
			// The value comes from slot 2 and must be a ChatVoiceManager Unity object; slot 1 is
			// not read.
			ChatVoiceManager v = (ChatVoiceManager)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(ChatVoiceManager));
			ChatVoiceManager.instance = v;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_use(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			ChatVoiceManager obj = (ChatVoiceManager)o;
			// luaL_checkboolean rejects a non-boolean in slot 2 before the field is written, so a
			// bad value leaves use unchanged.
			System.Boolean arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			obj.use = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			// This follows the getter's split: obj.use = v on a nil receiver reports the fixed
			// nil-index message.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index use on a nil value" : e.Message);
		}
	}
}
