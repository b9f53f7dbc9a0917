/// <summary>
/// Exposes UIInputSelf to Lua through ToLua: Register declares the class with UIInput as its base
/// and binds Lua names to static callbacks. Each callback reads its arguments from the Lua stack,
/// calls into C#, and returns how many values it pushed.
/// </summary>
public class UIInputSelfWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(UIInputSelf), typeof(UIInput), null);
		L.RegFunction("InitLimit", new LuaInterface.LuaCSFunction(InitLimit));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int InitLimit(System.IntPtr L)
	{
		try
		{
			// Expects exactly three stack slots (self, the limit, the color); any other count
			// throws, which the catch below reports.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIInputSelf obj = (UIInputSelf)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIInputSelf));
			// The cast truncates the Lua number, so 12.9 becomes 12.
			int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			UnityEngine.Color arg1 = LuaInterface.ToLua.ToColor(L, 3);
			obj.InitLimit(arg0, arg1);
			// Nothing is pushed, so zero results.
			return 0;
		}
		catch (System.Exception e)
		{
			// Turns the C# exception into a Lua error rather than letting it cross the native
			// boundary.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Uses UnityEngine.Object's overloaded ==, so a destroyed object compares equal to
			// null.
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
