/*
 * Forwards a widget's Unity lifecycle to Lua functions named by self.widgetName, passing self.self
 * as the first argument of each call, so the Lua side gets the same value at every entry point.
 * Add* methods wrap a LuaFunction in a listener delegate and record it by object and function. The
 * matching Remove* uses BasePanel.TakeDelegate to subtract that same instance and then disposes
 * the function. Unlike BasePanel, OnEnable has no init gate and runs whenever the component is
 * enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
public class BaseWidget : MonoBehaviour
{
    private Self self;

	public void Awake ()
    {
        // Self has to be on the same GameObject. InitComponent receives self.self and this
        // GameObject before Awake runs.
        self = GetComponent<Self>();
        LuaManager.CallFunc_Void(self.widgetName + ".InitComponent", new object[] { self.self, gameObject });
        LuaManager.CallFunc_Void(self.widgetName + ".Awake", new object[] { self.self });
    }

    public void Start()
    {
        LuaManager.CallFunc_Void(self.widgetName + ".Start", new object[] { self.self });
    }

    public void OnEnable()
    {
        LuaManager.CallFunc_Void(self.widgetName + ".OnEnable", new object[] { self.self });
    }

    public void OnDisable()
    {
        // The Lua call is skipped when no LuaClient instance exists.
        if (LuaClient.Instance != null)
        {
            LuaManager.CallFunc_Void(self.widgetName + ".OnDisable", new object[] { self.self });
        }
    }


    // The delegates each Add* made, by object and Lua function, for its Remove*.
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate> clicks = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate>();
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate> dragOvers = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate>();
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.BoolDelegate> presses = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.BoolDelegate>();
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate> noSoundClicks = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate>();
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate> doubleClicks = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate>();

    public void AddClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // The assignment replaces any onClick handler on go. Lua gets self.self and the captured
        // go, and the delegate is stored in clicks for RemoveClick.
        UIEventListener.Get(go).onClick = clicks[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate (GameObject o) { luafunc.Call(new object[] { self.self, go }); };
    }

    public void RemoveClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // Takes off the delegate AddClick made for this object and function, then releases the
        // Lua reference.
        UIEventListener.Get(go).onClick -= BasePanel.TakeDelegate(clicks, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    public void AddDragOver(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // Same pattern on onDragOver, with the delegate kept in dragOvers.
        UIEventListener.Get(go).onDragOver = dragOvers[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate (GameObject o) {
            luafunc.Call(new object[] { self.self, go }); };
    }

    public void RemoveDragOver(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        UIEventListener.Get(go).onDragOver -= BasePanel.TakeDelegate(dragOvers, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    public void AddPress(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // Lua gets self.self, go and the press flag.
        UIEventListener.Get(go).onPress = presses[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate (GameObject o, bool b)
        {
            luafunc.Call(new object[] { self.self, go, b });
            
        };
    }

    public void RemovePress(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        UIEventListener.Get(go).onPress -= BasePanel.TakeDelegate(presses, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    public void AddNoSoundClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // Uses NOSoundListener rather than UIEventListener; the delegate is recorded in
        // noSoundClicks.
        NOSoundListener.Get(go).onClick = noSoundClicks[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate(GameObject o) { luafunc.Call(new object[] { self.self, go }); };
    }

    public void RemoveNoSoundClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        NOSoundListener.Get(go).onClick -= BasePanel.TakeDelegate(noSoundClicks, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    public void AddDoubleClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // Double clicks also come from NOSoundListener, through its onDoubleClick, and are
        // recorded in doubleClicks.
        NOSoundListener.Get(go).onDoubleClick = doubleClicks[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate (GameObject o) { luafunc.Call(new object[] { self.self, go }); };
    }

    public void RemoveDoubleClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // When no delegate was recorded for the pair, subtracting null leaves onDoubleClick
        // unchanged; the function is disposed either way.
        NOSoundListener.Get(go).onDoubleClick -= BasePanel.TakeDelegate(doubleClicks, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }
}
