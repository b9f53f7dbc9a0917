/*
 * Opens the global module, registers the game's own wraps there, then nests a UnityEngine module
 * and a Spine module for the engine and animation types. Each BeginModule is matched by an
 * EndModule, and the last one closes the global module.
 */
using LuaInterface;

// Registers every binding in src/*Wrap.cs with the Lua state (LuaClient.Init calls it).
// A new wrap is one more Register line here.
public static class LuaBinder
{
	public static void Bind(LuaState L)
	{
		// A null name places the classes that follow in Lua's global table.
		L.BeginModule(null);
		BasePanelWrap.Register(L);
		BaseWidgetWrap.Register(L);
		BuglyObjectWrap.Register(L);
		ChatVoiceManagerWrap.Register(L);
		ChupaiGridWrap.Register(L);
		CustomSDKManagerWrap.Register(L);
		HttpManagerWrap.Register(L);
		IOSIAPWrap.Register(L);
		IndexGridTwoWrap.Register(L);
		IndexGridWrap.Register(L);
		LocalSaveUtilWrap.Register(L);
		LoginManagerWrap.Register(L);
		MJGridWrap.Register(L);
		MJUIDragDropItemWrap.Register(L);
		MessageCenterWrap.Register(L);
		ModuleDownloadManagerWrap.Register(L);
		NGUISequenceFrameWrap.Register(L);
		PayManagerWrap.Register(L);
		PhoneUtilWrap.Register(L);
		ResouceHelperWrap.Register(L);
		ShareManagerWrap.Register(L);
		SocketManagerWrap.Register(L);
		SocketMessageWrap.Register(L);
		UIDragDropItemSelfWrap.Register(L);
		UIInputSelfWrap.Register(L);
		UILabelWrap.Register(L);
		UIManagerWrap.Register(L);
		// These wraps land under UnityEngine, so scripts reach them with that prefix.
		L.BeginModule("UnityEngine");
		UnityEngine_ComponentWrap.Register(L);
		UnityEngine_GameObjectWrap.Register(L);
		UnityEngine_MonoBehaviourWrap.Register(L);
		UnityEngine_TransformWrap.Register(L);
		L.EndModule();
		// Opened after UnityEngine is closed, so Spine is a sibling module rather than nested
		// inside UnityEngine.
		L.BeginModule("Spine");
		Spine_AnimationStateDataWrap.Register(L);
		L.EndModule();
		L.EndModule();
	}
}
