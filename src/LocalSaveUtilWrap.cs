/// <summary>
/// Exposes the static LocalSaveUtil API to Lua. It covers string save functions for config,
/// account, Wx info and wall config, string-returning read functions, and four path fields that Lua
/// can read and write. Every callback calls LocalSaveUtil statically, so Lua must call them with a
/// dot, as in LocalSaveUtil.ReadConfig(). A colon would add an extra argument and fail the
/// argument-count check. The path fields are static, so a value set from Lua is what C# code
/// reading LocalSaveUtil sees afterwards.
/// </summary>
public class LocalSaveUtilWrap
{
	public LocalSaveUtilWrap()
	{
	}
	public static void Register(LuaInterface.LuaState L)
	{
		// Unlike the component bindings, this class registers a New constructor and no __eq
		// override.
		L.BeginClass(typeof(LocalSaveUtil), typeof(object), null);
		L.RegFunction("WriteConfig", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.WriteConfig));
		L.RegFunction("ReadConfig", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.ReadConfig));
		L.RegFunction("SaveAccount", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.SaveAccount));
		L.RegFunction("ReadAccount", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.ReadAccount));
		L.RegFunction("SaveWxInfo", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.SaveWxInfo));
		L.RegFunction("WxInfoExit", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.WxInfoExit));
		L.RegFunction("WriteWallConfig", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.WriteWallConfig));
		L.RegFunction("ReadWallConfig", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.ReadWallConfig));
		// Maps the Lua call LocalSaveUtil.New() to _CreateLocalSaveUtil.
		L.RegFunction("New", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap._CreateLocalSaveUtil));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// Each RegVar pairs a getter and a setter for one static string field.
		L.RegVar("filePath", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.get_filePath), new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.set_filePath));
		L.RegVar("accountSavePath", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.get_accountSavePath), new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.set_accountSavePath));
		L.RegVar("wxInfoSavePath", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.get_wxInfoSavePath), new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.set_wxInfoSavePath));
		L.RegVar("wallConfigPath", new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.get_wallConfigPath), new LuaInterface.LuaCSFunction(LocalSaveUtilWrap.set_wallConfigPath));
		L.EndClass();
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int _CreateLocalSaveUtil(System.IntPtr L)
	{
		try
		{
			// lua_gettop gives the argument count. Only zero is accepted, so LocalSaveUtil.New(x)
			// raises the "invalid arguments" error.
			int count = LuaInterface.LuaDLL.lua_gettop(L);
			if (count == 0)
			{
				LocalSaveUtil obj = new LocalSaveUtil();
				// The object is pushed onto the Lua stack, and returning 1 tells Lua one result is
				// waiting.
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: LocalSaveUtil.New");
			}
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int WriteConfig(System.IntPtr L)
	{
		try
		{
			// Exactly one argument is expected because the method is static and no instance is
			// passed. CheckString raises a Lua error if the argument cannot be read as a string.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			string message = LuaInterface.ToLua.CheckString(L, 1);
			LocalSaveUtil.WriteConfig(message);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ReadConfig(System.IntPtr L)
	{
		try
		{
			// Zero arguments are required, so a colon-style call, which passes the class table
			// first, fails here.
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			string o = LocalSaveUtil.ReadConfig();
			// The string from ReadConfig becomes the single Lua result.
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SaveAccount(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			string message = LuaInterface.ToLua.CheckString(L, 1);
			// Forwards the checked string unchanged. Any exception from saving reaches the catch
			// below.
			LocalSaveUtil.SaveAccount(message);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ReadAccount(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			string o = LocalSaveUtil.ReadAccount();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int SaveWxInfo(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			string content = LuaInterface.ToLua.CheckString(L, 1);
			// The content string from Lua is passed through as is.
			LocalSaveUtil.SaveWxInfo(content);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int WxInfoExit(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			// The string from WxInfoExit is returned to Lua like the read functions' results.
			string o = LocalSaveUtil.WxInfoExit();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int WriteWallConfig(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			string message = LuaInterface.ToLua.CheckString(L, 1);
			// Like WriteConfig, this takes exactly one string, but it goes to WriteWallConfig.
			LocalSaveUtil.WriteWallConfig(message);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ReadWallConfig(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			// Takes no arguments and returns the string read from LocalSaveUtil.ReadWallConfig.
			string o = LocalSaveUtil.ReadWallConfig();
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_filePath(System.IntPtr L)
	{
		try
		{
			// Getters ignore their arguments and push the current static value each time they are
			// read.
			LuaInterface.LuaDLL.lua_pushstring(L, LocalSaveUtil.filePath);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_accountSavePath(System.IntPtr L)
	{
		try
		{
			LuaInterface.LuaDLL.lua_pushstring(L, LocalSaveUtil.accountSavePath);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_wxInfoSavePath(System.IntPtr L)
	{
		try
		{
			LuaInterface.LuaDLL.lua_pushstring(L, LocalSaveUtil.wxInfoSavePath);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_wallConfigPath(System.IntPtr L)
	{
		try
		{
			LuaInterface.LuaDLL.lua_pushstring(L, LocalSaveUtil.wallConfigPath);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_filePath(System.IntPtr L)
	{
		try
		{
			// Lua assignment LocalSaveUtil.filePath = "x" lands here with the class at index 1 and
			// the new string at index 2.
			string filePath = LuaInterface.ToLua.CheckString(L, 2);
			LocalSaveUtil.filePath = filePath;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_accountSavePath(System.IntPtr L)
	{
		try
		{
			// The new value is read from index 2, as in the other setters.
			string accountSavePath = LuaInterface.ToLua.CheckString(L, 2);
			LocalSaveUtil.accountSavePath = accountSavePath;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_wxInfoSavePath(System.IntPtr L)
	{
		try
		{
			// A non-string value makes CheckString raise a Lua error before the field is changed.
			string wxInfoSavePath = LuaInterface.ToLua.CheckString(L, 2);
			LocalSaveUtil.wxInfoSavePath = wxInfoSavePath;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_wallConfigPath(System.IntPtr L)
	{
		try
		{
			// The value takes effect for any later reader of LocalSaveUtil.wallConfigPath.
			string wallConfigPath = LuaInterface.ToLua.CheckString(L, 2);
			LocalSaveUtil.wallConfigPath = wallConfigPath;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
