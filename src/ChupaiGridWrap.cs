/*
 * Exposes the ChupaiGrid component to Lua through the ToLua binding layer. Register declares the
 * class as deriving from MonoBehaviour and maps Lua names to the static callbacks below. Each
 * callback reads its arguments off the Lua stack and forwards them to the ChupaiGrid instance in
 * slot 1. It then returns how many values it pushed back. Any exception is caught and raised as a
 * Lua error instead of escaping into native code.
 */
using System;
using LuaInterface;
using UnityEngine;

public class ChupaiGridWrap
{
	public static void Register(LuaState L)
	{
		// BeginClass must come before every RegFunction and RegVar, and EndClass closes the class;
		// registrations outside that pair would not attach to ChupaiGrid.
		L.BeginClass(typeof(ChupaiGrid), typeof(MonoBehaviour), null);
		L.RegFunction("init", new LuaCSFunction(ChupaiGridWrap.init));
		L.RegFunction("Reposition", new LuaCSFunction(ChupaiGridWrap.Reposition));
		// __eq makes Lua's == on two ChupaiGrid values go through Unity's object comparison
		// instead of userdata identity.
		L.RegFunction("__eq", new LuaCSFunction(ChupaiGridWrap.op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		// Each RegVar pairs a getter with a setter, so reading grid.cellWidth in Lua calls
		// get_cellWidth and assigning to it calls set_cellWidth.
		L.RegVar("arrangement", new LuaCSFunction(ChupaiGridWrap.get_arrangement), new LuaCSFunction(ChupaiGridWrap.set_arrangement));
		L.RegVar("cellWidth", new LuaCSFunction(ChupaiGridWrap.get_cellWidth), new LuaCSFunction(ChupaiGridWrap.set_cellWidth));
		L.RegVar("cellHeight", new LuaCSFunction(ChupaiGridWrap.get_cellHeight), new LuaCSFunction(ChupaiGridWrap.set_cellHeight));
		L.RegVar("maxNum", new LuaCSFunction(ChupaiGridWrap.get_maxNum), new LuaCSFunction(ChupaiGridWrap.set_maxNum));
		L.RegVar("startOneLine", new LuaCSFunction(ChupaiGridWrap.get_startOneLine), new LuaCSFunction(ChupaiGridWrap.set_startOneLine));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int init(IntPtr L)
	{
		try
		{
			// Exactly five stack values are required: the grid instance followed by four numbers.
			// A different count raises a Lua error before anything is read.
			ToLua.CheckArgsCount(L, 5);
			ChupaiGrid chupaiGrid = (ChupaiGrid)ToLua.CheckObject(L, 1, typeof(ChupaiGrid));
			float x = (float)LuaDLL.luaL_checknumber(L, 2);
			float w = (float)LuaDLL.luaL_checknumber(L, 3);
			float h = (float)LuaDLL.luaL_checknumber(L, 4);
			// The Lua number is a double cast to int, which truncates toward zero, so 4.9 arrives
			// as 4.
			int num = (int)LuaDLL.luaL_checknumber(L, 5);
			chupaiGrid.init(x, w, h, num);
			// Returns 0 because nothing is pushed back to Lua.
			return 0;
		}
		catch (Exception e)
		{
			// Turns the exception into a Lua error; passing null keeps the exception's own
			// message.
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Reposition(IntPtr L)
	{
		try
		{
			// With colon syntax the instance itself is the one counted argument.
			ToLua.CheckArgsCount(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)ToLua.CheckObject(L, 1, typeof(ChupaiGrid));
			chupaiGrid.Reposition();
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object arg0 = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Unity's overloaded == is used here, so a destroyed component compares equal to nil.
			bool b = arg0 == arg1;
			LuaDLL.lua_pushboolean(L, b);
			// The single boolean result is left on the stack.
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_arrangement(IntPtr L)
	{
		object o = null;
		try
		{
			// ToObject does no type check. A value of the wrong type fails at the cast below, and
			// a nil instance fails when the field is read.
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			ChupaiGrid.Arrangement arrangement = chupaiGrid.arrangement;
			ToLua.Push(L, arrangement);
			return 1;
		}
		catch (Exception e)
		{
			// When the instance was nil, the message mimics Lua's own indexing error; otherwise
			// the real exception message is reported.
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index arrangement on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_cellWidth(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			float cellWidth = chupaiGrid.cellWidth;
			LuaDLL.lua_pushnumber(L, cellWidth);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index cellWidth on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_cellHeight(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			float cellHeight = chupaiGrid.cellHeight;
			LuaDLL.lua_pushnumber(L, cellHeight);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index cellHeight on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_maxNum(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			int maxNum = chupaiGrid.maxNum;
			// The int is pushed as a Lua integer rather than a float, so Lua sees a whole number.
			LuaDLL.lua_pushinteger(L, maxNum);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index maxNum on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_startOneLine(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			bool startOneLine = chupaiGrid.startOneLine;
			// Pushes exactly one boolean, matching the return count of 1.
			LuaDLL.lua_pushboolean(L, startOneLine);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index startOneLine on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_arrangement(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			// The enum value arrives from Lua as a boxed enum.
			ChupaiGrid.Arrangement arrangement = (ChupaiGrid.Arrangement)ToLua.CheckObject(L, 2, typeof(ChupaiGrid.Arrangement));
			chupaiGrid.arrangement = arrangement;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index arrangement on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_cellWidth(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			// luaL_checknumber raises a Lua error for a non-number, and the field keeps its old
			// value.
			float cellWidth = (float)LuaDLL.luaL_checknumber(L, 2);
			chupaiGrid.cellWidth = cellWidth;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index cellWidth on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_cellHeight(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			float cellHeight = (float)LuaDLL.luaL_checknumber(L, 2);
			chupaiGrid.cellHeight = cellHeight;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index cellHeight on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_maxNum(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			// Fractional input is truncated, so assigning 2.5 stores 2.
			int maxNum = (int)LuaDLL.luaL_checknumber(L, 2);
			chupaiGrid.maxNum = maxNum;
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index maxNum on a nil value" : e.Message);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_startOneLine(IntPtr L)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ChupaiGrid chupaiGrid = (ChupaiGrid)o;
			// The new flag is read from slot 2, after the instance.
			bool startOneLine = LuaDLL.luaL_checkboolean(L, 2);
			chupaiGrid.startOneLine = startOneLine;
			return 0;
		}
		catch (Exception e)
		{
			// The same nil-versus-other split as the getters, so a nil instance reports an
			// indexing error.
			return LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index startOneLine on a nil value" : e.Message);
		}
	}
}
