/// <summary>
/// Registers IndexGrid with Lua as a UIGrid subclass exposing SetLaiZiId, equality and tostring. It
/// uses the same call pattern as the IndexGridTwo binding.
/// </summary>
public class IndexGridWrap
{
	public IndexGridWrap()
	{
	}
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(IndexGrid), typeof(UIGrid), null);
		L.RegFunction("SetLaiZiId", new LuaInterface.LuaCSFunction(IndexGridWrap.SetLaiZiId));
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(IndexGridWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		L.EndClass();
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SetLaiZiId(System.IntPtr L)
	{
		try
		{
			// Counts the grid itself plus the id, as in grid:SetLaiZiId(3).
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			IndexGrid indexGrid = (IndexGrid)LuaInterface.ToLua.CheckObject(L, 1, typeof(IndexGrid));
			// luaL_checknumber raises a Lua error for a non-number, and the cast drops any
			// fraction.
			int laiZiId = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			indexGrid.SetLaiZiId(laiZiId);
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
			UnityEngine.Object lhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object rhs = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Unity's == treats a destroyed grid as equal to null.
			bool b = lhs == rhs;
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
