/// <summary>
/// Exposes BaseWidget to Lua scripts through the tolua runtime. Register opens the class with
/// UnityEngine.MonoBehaviour as its base and binds each Lua-visible name to a static callback.
/// Every callback follows one pattern: it checks the Lua argument count, reads the receiver from
/// stack slot 1 and any further arguments from later slots, calls the matching BaseWidget member,
/// and returns how many values it pushed back to Lua. The class keeps no fields, so nothing is
/// shared between calls. Any exception is handed to toluaL_exception instead of escaping into the
/// native caller.
/// </summary>
public class BaseWidgetWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// Each RegFunction between BeginClass and EndClass attaches a Lua name to the class opened
		// here. The second type passed is the base class recorded for BaseWidget.
		L.BeginClass(typeof(BaseWidget), typeof(UnityEngine.MonoBehaviour));
		L.RegFunction("Awake", Awake);
		L.RegFunction("Start", Start);
		L.RegFunction("OnEnable", OnEnable);
		L.RegFunction("OnDisable", OnDisable);
		L.RegFunction("AddClick", AddClick);
		L.RegFunction("RemoveClick", RemoveClick);
		L.RegFunction("AddDragOver", AddDragOver);
		L.RegFunction("RemoveDragOver", RemoveDragOver);
		L.RegFunction("AddPress", AddPress);
		L.RegFunction("RemovePress", RemovePress);
		L.RegFunction("AddNoSoundClick", AddNoSoundClick);
		L.RegFunction("RemoveNoSoundClick", RemoveNoSoundClick);
		L.RegFunction("AddDoubleClick", AddDoubleClick);
		L.RegFunction("RemoveDoubleClick", RemoveDoubleClick);
		// __eq and __tostring are Lua metamethod names. With them, == between two wrapped widgets
		// runs op_Equality, and tostring() on one runs the shared ToLua formatter.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.EndClass();
	}

	/// <summary>
	/// The attribute marks this static method as a native-callable LuaCSFunction, which
	/// ahead-of-time compiled Unity builds need before native Lua code can call it through a
	/// function pointer.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Awake(System.IntPtr L)
	{
		try
		{
			// Slot 1 holds the receiver, so obj:Awake() from Lua arrives with exactly one
			// argument; any other count fails here before the method runs.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			obj.Awake();
			return 0;
		}
		catch (System.Exception e)
		{
			// Any failure, including a wrong argument count or type, is passed to
			// toluaL_exception, and its return value becomes this callback's result, so the
			// managed exception does not propagate out of the callback.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Start(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			obj.Start();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int OnEnable(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			obj.OnEnable();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int OnDisable(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			obj.OnDisable();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddClick(System.IntPtr L)
	{
		try
		{
			// obj:AddClick(go, fn) in Lua arrives as three slots: the widget in 1, the GameObject
			// in 2 and the callback in 3.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			// CheckUnityObject requires a GameObject in slot 2, so a wrong type stops the call
			// before BaseWidget is reached.
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			// The Lua callback is wrapped as a LuaFunction, which lets BaseWidget keep it and
			// invoke it after this call has returned.
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.AddClick(arg0, arg1);
			// Returning 0 tells Lua the call produced no results, so local r = obj:AddClick(go,
			// fn) leaves r nil.
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int RemoveClick(System.IntPtr L)
	{
		try
		{
			// Removal takes the same three slots as AddClick; which registered handler it drops is
			// decided by BaseWidget.RemoveClick, not here.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.RemoveClick(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddDragOver(System.IntPtr L)
	{
		try
		{
			// The drag-over, press, no-sound click and double-click pairs repeat this three-slot
			// shape, differing only in the BaseWidget method they forward to.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.AddDragOver(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int RemoveDragOver(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.RemoveDragOver(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddPress(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.AddPress(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int RemovePress(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.RemovePress(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddNoSoundClick(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.AddNoSoundClick(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int RemoveNoSoundClick(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.RemoveNoSoundClick(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddDoubleClick(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.AddDoubleClick(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int RemoveDoubleClick(System.IntPtr L)
	{
		try
		{
			// As with every Remove binding, a non-GameObject in slot 2 or a non-function in slot 3
			// stops the call before BaseWidget is reached.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			BaseWidget obj = (BaseWidget)LuaInterface.ToLua.CheckObject(L, 1, typeof(BaseWidget));
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			LuaInterface.LuaFunction arg1 = LuaInterface.ToLua.CheckLuaFunction(L, 3);
			obj.RemoveDoubleClick(arg0, arg1);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// ToObject is used instead of a checked read, so either side may be any wrapped value;
			// one that is not a UnityEngine.Object fails the cast and lands in the catch block.
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// This is Unity's overloaded == on UnityEngine.Object, so two objects whose native
			// parts have both been destroyed compare equal, not only two references to the same
			// object.
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			// One boolean was pushed, so 1 is returned and that value becomes the result of Lua's
			// == expression.
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
