/// <summary>
/// Exposes Spine.AnimationStateData to Lua: Register builds a class table with a constructor,
/// SetMix, GetMix, a read-only SkeletonData property and a read-write DefaultMix property. Each
/// callback reads its arguments from the Lua stack at L, calls the matching C# member, pushes any
/// result and returns the number of values pushed. Every callback catches .NET exceptions and hands
/// them to toluaL_exception, which turns them into Lua errors.
/// </summary>
public class Spine_AnimationStateDataWrap {
	public static void Register(LuaInterface.LuaState L) {
		L.BeginClass(typeof(Spine.AnimationStateData), typeof(System.Object));
		L.RegFunction("SetMix", SetMix);
		L.RegFunction("GetMix", GetMix);
		L.RegFunction("New", _CreateSpine_AnimationStateData);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		// Passing null as the setter gives SkeletonData no write accessor from Lua.
		L.RegVar("SkeletonData", get_SkeletonData, null);
		L.RegVar("DefaultMix", get_DefaultMix, set_DefaultMix);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateSpine_AnimationStateData(System.IntPtr L) {
		try {
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// Only the one-argument form is accepted; any other argument count raises a Lua error
			// naming the constructor.
			if (count == 1)
			{
				// CheckObject, unlike ToObject in the other callbacks, validates that argument 1
				// is a SkeletonData.
				Spine.SkeletonData arg0 = (Spine.SkeletonData)LuaInterface.ToLua.CheckObject(L, 1, typeof(Spine.SkeletonData));
				Spine.AnimationStateData obj = new Spine.AnimationStateData(arg0);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: Spine.AnimationStateData.New");
			}
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SetMix(System.IntPtr L) {
		try {
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// The overload is picked by checking the types of all four stack slots, with the
			// Animation pair tried first. For example, SetMix(data, "walk", "run", 0.2) fails this
			// check and matches the string-name branch below.
			if (count == 4 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(Spine.AnimationStateData), typeof(Spine.Animation), typeof(Spine.Animation), typeof(System.Single)))
			{
				Spine.AnimationStateData obj = (Spine.AnimationStateData)LuaInterface.ToLua.ToObject(L, 1);
				Spine.Animation arg0 = (Spine.Animation)LuaInterface.ToLua.ToObject(L, 2);
				Spine.Animation arg1 = (Spine.Animation)LuaInterface.ToLua.ToObject(L, 3);
				// lua_tonumber yields a double, which is narrowed to float for SetMix.
				float arg2 = (float)LuaInterface.LuaDLL.lua_tonumber(L, 4);
				obj.SetMix(arg0, arg1, arg2);
				// Returning 0 tells Lua that no values were pushed.
				return 0;
			}
			else if (count == 4 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(Spine.AnimationStateData), typeof(string), typeof(string), typeof(System.Single)))
			{
				Spine.AnimationStateData obj = (Spine.AnimationStateData)LuaInterface.ToLua.ToObject(L, 1);
				string arg0 = LuaInterface.ToLua.ToString(L, 2);
				string arg1 = LuaInterface.ToLua.ToString(L, 3);
				float arg2 = (float)LuaInterface.LuaDLL.lua_tonumber(L, 4);
				obj.SetMix(arg0, arg1, arg2);
				return 0;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to method: Spine.AnimationStateData.SetMix");
			}
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetMix(System.IntPtr L) {
		try {
			// Exactly three stack values are required: the receiver and two Animation objects.
			// Unlike SetMix, GetMix has no string-name overload.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			Spine.AnimationStateData obj = (Spine.AnimationStateData)LuaInterface.ToLua.CheckObject(L, 1, typeof(Spine.AnimationStateData));
			Spine.Animation arg0 = (Spine.Animation)LuaInterface.ToLua.CheckObject(L, 2, typeof(Spine.Animation));
			Spine.Animation arg1 = (Spine.Animation)LuaInterface.ToLua.CheckObject(L, 3, typeof(Spine.Animation));
			float o = obj.GetMix(arg0, arg1);
			LuaInterface.LuaDLL.lua_pushnumber(L, o);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_SkeletonData(System.IntPtr L) {
		// o is declared outside the try so the catch can tell a nil receiver apart from other
		// failures and report an index-on-nil message instead of e.Message.
		object o = null;
		try {
			o = LuaInterface.ToLua.ToObject(L, 1);
			Spine.AnimationStateData obj = (Spine.AnimationStateData)o;
			Spine.SkeletonData ret = obj.SkeletonData;
			LuaInterface.ToLua.PushObject(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index SkeletonData on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_DefaultMix(System.IntPtr L) {
		object o = null;
		try {
			o = LuaInterface.ToLua.ToObject(L, 1);
			Spine.AnimationStateData obj = (Spine.AnimationStateData)o;
			float ret = obj.DefaultMix;
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index DefaultMix on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_DefaultMix(System.IntPtr L) {
		object o = null;
		try {
			o = LuaInterface.ToLua.ToObject(L, 1);
			Spine.AnimationStateData obj = (Spine.AnimationStateData)o;
			// Slot 2 holds the assigned value from a Lua statement such as data.DefaultMix = x;
			// luaL_checknumber raises a Lua error if it is not a number.
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.DefaultMix = arg0;
			return 0;
		}
		catch(System.Exception e) {
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index DefaultMix on a nil value" : e.Message);
		}
	}
}
