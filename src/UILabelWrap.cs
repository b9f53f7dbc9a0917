using System;
using LuaInterface;

/// <summary>
/// NGUI's UILabel for Lua, only its text: label.text (read and write).
/// </summary>
public class UILabelWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(UILabel), typeof(UIWidget));
		L.RegVar("text", get_text, set_text);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_text(IntPtr L) { return WrapHelper.Get<UILabel>(L, "text", o => o.text); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_text(IntPtr L) { return WrapHelper.Set<UILabel>(L, "text", o => o.text = ToLua.CheckString(L, 2)); }
}
