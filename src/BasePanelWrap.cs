/*
 * Exposes BasePanel to Lua as a class that derives from MonoBehaviour. Each static function below
 * is a Lua C callback: WrapHelper takes the panel from stack index 1 and calls one member with
 * arguments read from indices 2 and 3. Methods, event-binding pairs and fields are registered
 * under their C# names. Scripts therefore call panel:AddClick(go, func), and the Lua-side names
 * keep the C# spellings, such as RemovePresss.
 */
using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// BasePanel for Lua (UIManager.getPanel hands panels to scripts): its lifecycle, the event
/// binding methods (panel:AddClick(go, func), ...) and its fields.
/// </summary>
public class BasePanelWrap
{
	public static void Register(LuaState L)
	{
		// MonoBehaviour is named as the base, and its own binding is registered in the UnityEngine
		// module by LuaBinder.
		L.BeginClass(typeof(BasePanel), typeof(MonoBehaviour));
		L.RegFunction("Awake", Awake);
		L.RegFunction("Start", Start);
		L.RegFunction("OnEnable", OnEnable);
		L.RegFunction("OnDisable", OnDisable);
		L.RegFunction("show", show);
		L.RegFunction("hide", hide);
		L.RegFunction("RemoveMaskClick", RemoveMaskClick);
		L.RegFunction("DoValueChange", DoValueChange);
		L.RegFunction("AddClick", AddClick);
		L.RegFunction("RemoveClick", RemoveClick);
		L.RegFunction("AddNoSoundClick", AddNoSoundClick);
		L.RegFunction("RemoveNoSoundClick", RemoveNoSoundClick);
		L.RegFunction("AddPress", AddPress);
		L.RegFunction("RemovePresss", RemovePresss);
		L.RegFunction("AddHover", AddHover);
		L.RegFunction("RemoveHover", RemoveHover);
		L.RegFunction("AddDrag", AddDrag);
		L.RegFunction("RemoveDrag", RemoveDrag);
		L.RegFunction("AddDragOut", AddDragOut);
		L.RegFunction("RemoveDragOut", RemoveDragOut);
		L.RegFunction("AddValueChange", AddValueChange);
		L.RegFunction("RemoveValueChange", RemoveValueChange);
		L.RegFunction("AddChange", AddChange);
		L.RegFunction("RemoveChange", RemoveChange);
		L.RegFunction("AddInputEvent", AddInputEvent);
		L.RegFunction("RemoveInputEvent", RemoveInputEvent);
		// Each field gets both a getter and a setter, so scripts can read and assign all six
		// fields.
		L.RegVar("isShowing", get_isShowing, set_isShowing);
		L.RegVar("canClose", get_canClose, set_canClose);
		L.RegVar("showTime", get_showTime, set_showTime);
		L.RegVar("panelType", get_panelType, set_panelType);
		L.RegVar("layer", get_layer, set_layer);
		L.RegVar("isInitFinsh", get_isInitFinsh, set_isInitFinsh);
		L.EndClass();
	}

	/// <summary>
	/// The Add/Remove pairs for GameObjects share these helpers. With colon syntax the target
	/// object sits at index 2 and the Lua function at index 3.
	/// </summary>
	static GameObject Go(IntPtr L) { return WrapHelper.Obj<GameObject>(L, 2); }
	static LuaFunction Fn(IntPtr L) { return ToLua.CheckLuaFunction(L, 3); }

	/// <summary>
	/// Lifecycle methods are exposed so scripts can call them on a panel directly. The 1 passed
	/// here matches the only stack value read, the panel itself.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Awake(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 1, o => o.Awake()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Start(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 1, o => o.Start()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnEnable(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 1, o => o.OnEnable()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int OnDisable(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 1, o => o.OnDisable()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int show(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 1, o => o.show()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int hide(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 1, o => o.hide()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveMaskClick(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 1, o => o.RemoveMaskClick()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int DoValueChange(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 1, o => o.DoValueChange()); }

	/// <summary>
	/// The 3 matches the values this call reads: the panel, the GameObject and the function.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddClick(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.AddClick(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveClick(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.RemoveClick(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddNoSoundClick(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.AddNoSoundClick(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveNoSoundClick(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.RemoveNoSoundClick(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddPress(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.AddPress(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemovePresss(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.RemovePresss(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddHover(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.AddHover(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveHover(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.RemoveHover(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddDrag(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.AddDrag(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveDrag(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.RemoveDrag(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddDragOut(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.AddDragOut(Go(L), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveDragOut(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.RemoveDragOut(Go(L), Fn(L))); }

	/// <summary>
	/// The value-change pair takes a UISlider at index 2 instead of a GameObject.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddValueChange(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.AddValueChange(WrapHelper.Obj<UISlider>(L, 2), Fn(L))); }

	/// <summary>
	/// Removing takes only the slider, so 2 values are read and no function is needed.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveValueChange(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 2, o => o.RemoveValueChange(WrapHelper.Obj<UISlider>(L, 2))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddChange(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.AddChange(WrapHelper.Obj<UISlider>(L, 2), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveChange(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.RemoveChange(WrapHelper.Obj<UISlider>(L, 2), Fn(L))); }

	/// <summary>
	/// The input pair takes a UIInput at index 2 together with the Lua function.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddInputEvent(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.AddInputEvent(WrapHelper.Obj<UIInput>(L, 2), Fn(L))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveInputEvent(IntPtr L) { return WrapHelper.Method<BasePanel>(L, 3, o => o.RemoveInputEvent(WrapHelper.Obj<UIInput>(L, 2), Fn(L))); }

	/// <summary>
	/// Getters pass the field's Lua name along with a lambda that reads it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_isShowing(IntPtr L) { return WrapHelper.Get<BasePanel>(L, "isShowing", o => o.isShowing); }

	/// <summary>
	/// Setters read the new value from index 2, because index 1 holds the panel.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_isShowing(IntPtr L) { return WrapHelper.Set<BasePanel>(L, "isShowing", o => o.isShowing = WrapHelper.Bool(L, 2)); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_canClose(IntPtr L) { return WrapHelper.Get<BasePanel>(L, "canClose", o => o.canClose); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_canClose(IntPtr L) { return WrapHelper.Set<BasePanel>(L, "canClose", o => o.canClose = WrapHelper.Bool(L, 2)); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_showTime(IntPtr L) { return WrapHelper.Get<BasePanel>(L, "showTime", o => o.showTime); }

	/// <summary>
	/// luaL_checknumber yields a double, which is narrowed to the float field.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_showTime(IntPtr L) { return WrapHelper.Set<BasePanel>(L, "showTime", o => o.showTime = (float)LuaDLL.luaL_checknumber(L, 2)); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_panelType(IntPtr L) { return WrapHelper.Get<BasePanel>(L, "panelType", o => o.panelType); }

	/// <summary>
	/// panelType and layer are read as integers through WrapHelper.Int.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_panelType(IntPtr L) { return WrapHelper.Set<BasePanel>(L, "panelType", o => o.panelType = WrapHelper.Int(L, 2)); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_layer(IntPtr L) { return WrapHelper.Get<BasePanel>(L, "layer", o => o.layer); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_layer(IntPtr L) { return WrapHelper.Set<BasePanel>(L, "layer", o => o.layer = WrapHelper.Int(L, 2)); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_isInitFinsh(IntPtr L) { return WrapHelper.Get<BasePanel>(L, "isInitFinsh", o => o.isInitFinsh); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_isInitFinsh(IntPtr L) { return WrapHelper.Set<BasePanel>(L, "isInitFinsh", o => o.isInitFinsh = WrapHelper.Bool(L, 2)); }
}
