/// <summary>
/// Exposes a UIManager component to Lua scripts through ToLua. Register declares the class with
/// MonoBehaviour as its base and binds each Lua-visible name to one static callback. Every callback
/// reads its arguments from the Lua stack, forwards them to the matching UIManager member, pushes
/// any result and returns how many values it pushed. For instance calls, the UIManager itself sits
/// in slot 1. Any exception thrown while checking arguments or running the member is caught and
/// turned into a Lua error through toluaL_exception, so a C# failure surfaces in the calling
/// script. Register must run against a LuaState before scripts use UIManager.
/// </summary>
public class UIManagerWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// BeginClass opens the class table that every following RegFunction and RegVar fills.
		// Passing MonoBehaviour as the base lets lookups that miss here fall through to members
		// registered for that type.
		L.BeginClass(typeof(UIManager), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("AddUIWidget", new LuaInterface.LuaCSFunction(UIManagerWrap.AddUIWidget));
		L.RegFunction("AddUIWidgetNoScript", new LuaInterface.LuaCSFunction(UIManagerWrap.AddUIWidgetNoScript));
		L.RegFunction("AddUIWidgetWithScript", new LuaInterface.LuaCSFunction(UIManagerWrap.AddUIWidgetWithScript));
		L.RegFunction("initDontDestroyPanels", new LuaInterface.LuaCSFunction(UIManagerWrap.initDontDestroyPanels));
		L.RegFunction("checkOutDatePanel", new LuaInterface.LuaCSFunction(UIManagerWrap.checkOutDatePanel));
		L.RegFunction("destroyPanel", new LuaInterface.LuaCSFunction(UIManagerWrap.destroyPanel));
		L.RegFunction("showPanel", new LuaInterface.LuaCSFunction(UIManagerWrap.showPanel));
		L.RegFunction("initPanel", new LuaInterface.LuaCSFunction(UIManagerWrap.initPanel));
		L.RegFunction("containPanel", new LuaInterface.LuaCSFunction(UIManagerWrap.containPanel));
		L.RegFunction("hideSkinPanel", new LuaInterface.LuaCSFunction(UIManagerWrap.hideSkinPanel));
		L.RegFunction("hideAllSkinPanel", new LuaInterface.LuaCSFunction(UIManagerWrap.hideAllSkinPanel));
		L.RegFunction("getPanel", new LuaInterface.LuaCSFunction(UIManagerWrap.getPanel));
		L.RegFunction("isDisplayUI", new LuaInterface.LuaCSFunction(UIManagerWrap.isDisplayUI));
		L.RegFunction("DestroyChildren", new LuaInterface.LuaCSFunction(UIManagerWrap.DestroyChildren));
		L.RegFunction("loadScence", new LuaInterface.LuaCSFunction(UIManagerWrap.loadScence));
		L.RegFunction("ShowExit", new LuaInterface.LuaCSFunction(UIManagerWrap.ShowExit));
		L.RegFunction("CloseDisPlayPanel", new LuaInterface.LuaCSFunction(UIManagerWrap.CloseDisPlayPanel));
		// These two entries are metamethods, not callable names. Lua's == on two values of this
		// class routes to op_Equality, and tostring routes to the shared ToLua formatter.
		L.RegFunction("__eq", new LuaInterface.LuaCSFunction(UIManagerWrap.op_Equality));
		L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
		// Each RegVar pairs a getter with a setter, which run when Lua reads or assigns the field
		// name.
		L.RegVar("UIRoot", new LuaInterface.LuaCSFunction(UIManagerWrap.get_UIRoot), new LuaInterface.LuaCSFunction(UIManagerWrap.set_UIRoot));
		L.RegVar("mask", new LuaInterface.LuaCSFunction(UIManagerWrap.get_mask), new LuaInterface.LuaCSFunction(UIManagerWrap.set_mask));
		L.RegVar("instance", new LuaInterface.LuaCSFunction(UIManagerWrap.get_instance), new LuaInterface.LuaCSFunction(UIManagerWrap.set_instance));
		// Passing null as the setter leaves NGUIHeight and NGUIWidth read-only from Lua, because
		// only their getters are bound.
		L.RegVar("NGUIHeight", new LuaInterface.LuaCSFunction(UIManagerWrap.get_NGUIHeight), null);
		L.RegVar("NGUIWidth", new LuaInterface.LuaCSFunction(UIManagerWrap.get_NGUIWidth), null);
		// EndClass closes the table opened by BeginClass, so any registration belongs before this
		// call.
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int AddUIWidget(System.IntPtr L)
	{
		try
		{
			// The count includes the receiver. A Lua call uiManager:AddUIWidget(parent, "name")
			// puts uiManager in slot 1, parent in slot 2 and the string in slot 3, giving 3. Any
			// other count raises an error before anything is read.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			UnityEngine.GameObject parent = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			string widgetName = LuaInterface.ToLua.CheckString(L, 3);
			// The widget comes back as a LuaTable, unlike the two sibling wrappers below, which
			// hand back a GameObject.
			LuaInterface.LuaTable o = uiManager.AddUIWidget(parent, widgetName);
			LuaInterface.ToLua.Push(L, o);
			// The return value tells Lua how many results were pushed: 1 here, and 0 in the
			// wrappers for void members.
			return 1;
		}
		catch (System.Exception e)
		{
			// Shared failure path: a wrong argument type or an exception thrown inside UIManager
			// is converted to a Lua error instead of propagating as a C# exception.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int AddUIWidgetNoScript(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			UnityEngine.GameObject parent = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			string widgetName = LuaInterface.ToLua.CheckString(L, 3);
			// Takes the same three arguments as AddUIWidget, but the result pushed is the created
			// GameObject.
			UnityEngine.GameObject gameObject = uiManager.AddUIWidgetNoScript(parent, widgetName);
			LuaInterface.ToLua.Push(L, gameObject);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int AddUIWidgetWithScript(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			UnityEngine.GameObject parent = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			string widgetName = LuaInterface.ToLua.CheckString(L, 3);
			// Same argument order and GameObject result as AddUIWidgetNoScript; only the UIManager
			// member called differs.
			UnityEngine.GameObject gameObject = uiManager.AddUIWidgetWithScript(parent, widgetName);
			LuaInterface.ToLua.Push(L, gameObject);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int initDontDestroyPanels(System.IntPtr L)
	{
		try
		{
			// Only the receiver is expected, so the check wants exactly 1 argument.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			uiManager.initDontDestroyPanels();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int checkOutDatePanel(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			// The enumerator is only created and pushed to Lua. This wrapper neither steps it nor
			// starts it as a coroutine, so the Lua caller must drive it.
			System.Collections.IEnumerator o = uiManager.checkOutDatePanel();
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int destroyPanel(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			// The second argument must be a BasePanel component, not a panel name as in the
			// string-based calls below.
			BasePanel panel = (BasePanel)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(BasePanel));
			// As with checkOutDatePanel, the returned enumerator goes to Lua without being run
			// here.
			System.Collections.IEnumerator o = uiManager.destroyPanel(panel);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int showPanel(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			string panelName = LuaInterface.ToLua.CheckString(L, 2);
			// Nothing is pushed back, so a Lua caller gets no result from showPanel.
			uiManager.showPanel(panelName);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int initPanel(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			string panelName = LuaInterface.ToLua.CheckString(L, 2);
			// Takes a name and returns a BasePanel, the same shape as getPanel below; the panel
			// goes to Lua as a pushed object.
			BasePanel o = uiManager.initPanel(panelName);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int containPanel(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			string panelName = LuaInterface.ToLua.CheckString(L, 2);
			bool b = uiManager.containPanel(panelName);
			// lua_pushboolean hands Lua a real true or false rather than a wrapped object.
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int hideSkinPanel(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			// Reads one name string from slot 2 after the receiver, for a checked count of 2.
			string showPanelName = LuaInterface.ToLua.CheckString(L, 2);
			uiManager.hideSkinPanel(showPanelName);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int hideAllSkinPanel(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			uiManager.hideAllSkinPanel();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int getPanel(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			string panelName = LuaInterface.ToLua.CheckString(L, 2);
			// Same name-in, BasePanel-out shape as initPanel, with a different UIManager member
			// behind it.
			BasePanel o = uiManager.getPanel(panelName);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int isDisplayUI(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			string panelName = LuaInterface.ToLua.CheckString(L, 2);
			// Like containPanel, the answer is pushed as a plain Lua boolean.
			bool b = uiManager.isDisplayUI(panelName);
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int DestroyChildren(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			// The target is a Transform rather than a GameObject, so a script holding a GameObject
			// must pass its transform.
			UnityEngine.Transform parent = (UnityEngine.Transform)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.Transform));
			uiManager.DestroyChildren(parent);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int loadScence(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			// Called with the receiver plus one scene-name string, so the checked count is 2.
			string sceneName = LuaInterface.ToLua.CheckString(L, 2);
			uiManager.loadScence(sceneName);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int ShowExit(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			// ShowExit and CloseDisPlayPanel take only the receiver, so their count check expects
			// exactly 1.
			uiManager.ShowExit();
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int CloseDisPlayPanel(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			UIManager uiManager = (UIManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(UIManager));
			uiManager.CloseDisPlayPanel();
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
			// ToObject does no type check. A value that is not a UnityEngine.Object fails this
			// cast, and the resulting InvalidCastException becomes a Lua error.
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// This uses UnityEngine.Object's == overload. Two references to the same instance
			// compare equal, and a destroyed object also compares equal to null.
			bool b = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, b);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_UIRoot(System.IntPtr L)
	{
		// o is declared outside the try so the catch can tell a nil receiver apart from other
		// failures.
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIManager uiManager = (UIManager)o;
			UnityEngine.GameObject uiRoot = uiManager.UIRoot;
			LuaInterface.ToLua.Push(L, uiRoot);
			return 1;
		}
		catch (System.Exception e)
		{
			// If slot 1 held nil, o stays null and the cast yields null. The property read then
			// throws, and the catch replaces the message with an index-on-nil text naming UIRoot.
			// Otherwise the exception's own message is passed on.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index UIRoot on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_mask(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIManager uiManager = (UIManager)o;
			UnityEngine.GameObject mask = uiManager.mask;
			LuaInterface.ToLua.Push(L, mask);
			return 1;
		}
		catch (System.Exception e)
		{
			// Same nil-receiver handling as get_UIRoot, with the message naming mask.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index mask on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_instance(System.IntPtr L)
	{
		try
		{
			// Static field: the getter never reads the stack and pushes UIManager.instance
			// directly.
			LuaInterface.ToLua.Push(L, UIManager.instance);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_NGUIHeight(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIManager uiManager = (UIManager)o;
			int nguiHeight = uiManager.NGUIHeight;
			// The int is pushed as a Lua integer, not wrapped as an object.
			LuaInterface.LuaDLL.lua_pushinteger(L, nguiHeight);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index NGUIHeight on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int get_NGUIWidth(System.IntPtr L)
	{
		object o = null;
		try
		{
			// Same receiver-in-slot-1 and nil handling as get_NGUIHeight.
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIManager uiManager = (UIManager)o;
			int nguiWidth = uiManager.NGUIWidth;
			LuaInterface.LuaDLL.lua_pushinteger(L, nguiWidth);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index NGUIWidth on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_UIRoot(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIManager uiManager = (UIManager)o;
			// The receiver is fetched before the value. If slot 1 was nil, o stays null, so any
			// failure after it, a bad value in slot 2 or the null assignment, is reported with the
			// index-on-nil message.
			UnityEngine.GameObject uiRoot = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			uiManager.UIRoot = uiRoot;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index UIRoot on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_mask(System.IntPtr L)
	{
		object o = null;
		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			UIManager uiManager = (UIManager)o;
			// The new mask must be a GameObject in slot 2. Slot 1 holds the UIManager being
			// changed.
			UnityEngine.GameObject mask = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			uiManager.mask = mask;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, (o == null) ? "attempt to index mask on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallback(typeof(LuaInterface.LuaCSFunction))]
	private static int set_instance(System.IntPtr L)
	{
		try
		{
			// Static setter: the new value is read from slot 2 and slot 1 is never read. The value
			// replaces UIManager.instance for every later reader, C# or Lua.
			UIManager instance = (UIManager)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UIManager));
			UIManager.instance = instance;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
