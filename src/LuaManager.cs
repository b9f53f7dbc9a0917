/*
 * Wraps the main Lua state in static helpers that load scripts and call global Lua functions by
 * name. Each call helper fetches the function, pushes the arguments, runs a protected call, reads
 * any results before EndPCall, and returns them.
 */
using UnityEngine;
using LuaInterface;

public class LuaManager : LuaClient
{
	public static LuaManager instance;

	void Awake(){
		LuaManager.instance = this;
        DontDestroyOnLoad(this.gameObject);
        // The custom loader is installed before base.Awake runs.
        LuaFileUtils.Instance = new LuaLoader();
        base.Awake();
	}

 
    public static LuaState GetState()
    {
        return GetMainState();
    }

	public static void Require(string fileName)
    {
        GetState().Require(fileName );
    }

	public static void DoFile(string fileName)
    {
        // Appends .lua, so callers pass the name without extension.
        GetState().DoFile(fileName + ".lua");
    }

	public static void DoString(string content)
    {
        GetState().DoString(content, "LuaState.cs");
    }

	public static bool CallFunc(string funcName, params object[] ps)
    {
        LuaFunction func = GetState().GetFunction(funcName, true);
        func.BeginPCall();
		func.PushArgs(ps);
        func.PCall();
		bool res = func.CheckBoolean ();
        func.EndPCall();

		return res;
    }

	public static void CallFunc_Void(string funcName, params object[] ps)
	{
		LuaFunction func = GetState().GetFunction(funcName, true);

		func.BeginPCall ();
		func.PushArgs (ps);
		func.PCall ();
		func.EndPCall ();
	}

	public static int[] CallFunc_Mutiple(string funcName, params object[] ps)
	{
		LuaFunction func = GetState().GetFunction(funcName, true);

		func.BeginPCall ();
		func.PushArgs (ps);
		func.PCall ();
		// Reads two numeric results in order, truncating each: Lua returns 3.7 and 2 give {3, 2}.
		int first=(int)func.CheckNumber ();
		int second=(int)func.CheckNumber();

		func.EndPCall ();

		return new int[]{first,second};
	}

	public static LuaTable CallFunc_Luatable(string funcName, params object[] ps)
	{
		LuaFunction func = GetState().GetFunction(funcName, true);

		func.BeginPCall ();
		func.PushArgs (ps);
		func.PCall ();
		LuaTable table=func.CheckLuaTable ();

		func.EndPCall ();

		return table;
	}

    protected override void OnLoadFinished()
    {
        base.OnLoadFinished();
    }
}
