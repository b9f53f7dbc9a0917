/*
 * Drives a UI panel from Lua: Unity's Awake, Start, OnEnable and OnDisable are forwarded to Lua
 * functions named by self.widgetName plus a suffix, and show asks Lua's SetParam for the panel
 * type and depth before activating. Each Add* method wraps a LuaFunction in a delegate bound to a
 * UI listener and records it in a dictionary keyed by object and function, so the matching Remove*
 * can look up that same instance through TakeDelegate, detach it and dispose the function. Skin
 * panels get a backdrop child whose click hides the panel, and hide reports them to UIManager.
 */
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;
public class BasePanel : MonoBehaviour
{
    /// <summary>
    /// Cached in Awake; show fetches it again if it is still null.
    /// </summary>
    private UIPanel panel;
    public bool isShowing;
    /// <summary>
    /// Backdrop child created by the first show of a skin panel and reused on every later show.
    /// </summary>
    private GameObject mask;
    private Self self;
    /// <summary>
    /// When false, show leaves the backdrop without a click handler; RemoveMaskClick sets it to
    /// false.
    /// </summary>
    public bool canClose = true;

    public float showTime
    {
        get;
        set;
    }
    /// <summary>
    /// Set in show from the first value the Lua SetParam call returns, then compared against
    /// PanelType.SkinPanel.
    /// </summary>
    public int panelType
    {
        get;
        set;
    }
    public int layer
    {
        get;
        set;
    }
    /// <summary>
    /// OnEnable and OnDisable do nothing while this is false; no code in this class sets it.
    /// </summary>
    public bool isInitFinsh
    {
        get;
        set;
    }
    /// <summary>
    /// Self is resolved first because every Lua call is addressed by self.widgetName: for a
    /// widgetName of X this calls X.InitComponent with the panel's GameObject, then X.Awake with no
    /// arguments.
    /// </summary>
    public void Awake()
    {
        self = GetComponent<Self>();
        panel = GetComponent<UIPanel>();
        transform.localScale = Vector3.one;
        LuaManager.CallFunc_Void(self.widgetName + ".InitComponent", new object[] { gameObject });
        LuaManager.CallFunc_Void(self.widgetName + ".Awake", new object[] { });
    }
    public void Start()
    {
        LuaManager.CallFunc_Void(self.widgetName + ".Start", new object[] { });
    }
    public void OnEnable()
    {
        if (!isInitFinsh) return;
        LuaManager.CallFunc_Void(self.widgetName + ".OnEnable", new object[] { });
    }
    public void OnDisable()
    {
        if (!isInitFinsh) return;
        // The Lua call is skipped when no LuaClient instance exists.
        if (LuaClient.Instance != null)
        {
            LuaManager.CallFunc_Void(self.widgetName + ".OnDisable", new object[] { });
        }
    }

    // Takes out the delegate an Add* made for this object and Lua function; null when it made none.
    internal static T TakeDelegate<K, T>(Dictionary<KeyValuePair<K, LuaFunction>, T> made, K target, LuaFunction luafunc) where T : class
    {
        // TryGetValue leaves d null when the pair is missing, and Remove on a missing key does
        // nothing; subtracting that null from a listener field leaves the field unchanged.
        KeyValuePair<K, LuaFunction> key = new KeyValuePair<K, LuaFunction>(target, luafunc);
        T d;
        made.TryGetValue(key, out d);
        made.Remove(key);
        return d;
    }

    // The delegates each Add* made, by object and Lua function, for its Remove*.
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate> clicks = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate>();
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate> noSoundClicks = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate>();
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.BoolDelegate> presses = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.BoolDelegate>();
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.BoolDelegate> hovers = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.BoolDelegate>();
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VectorDelegate> drags = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VectorDelegate>();
    Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate> dragOuts = new Dictionary<KeyValuePair<GameObject, LuaFunction>, UIEventListener.VoidDelegate>();
    public void AddClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // The assignment replaces whatever onClick held, so the object keeps one click handler at
        // a time, and the same delegate instance is stored under (go, luafunc) for RemoveClick.
        // The closure passes the captured go to Lua, not the event's o. Registering the same pair
        // again overwrites the stored entry.
        UIEventListener.Get(go).onClick = clicks[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate(GameObject o)
        {
            luafunc.Call(new object[] { go });
        };
    }

    public void RemoveClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // Takes off the delegate AddClick made for this object and function, then releases the
        // Lua reference; the listener itself is left in place.
        UIEventListener.Get(go).onClick -= TakeDelegate(clicks, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    public void AddNoSoundClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        // Same pattern as AddClick, on NOSoundListener's onClick and recorded in noSoundClicks.
        NOSoundListener.Get(go).onClick = noSoundClicks[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate(GameObject o) { luafunc.Call(new object[] { go }); };
    }

    public void RemoveNoSoundClick(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        NOSoundListener.Get(go).onClick -= TakeDelegate(noSoundClicks, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    public void show()
    {
        if (panel == null)
        {
            panel = GetComponent<UIPanel>();
        }
        // SetParam has to return at least two values: index 0 becomes panelType and index 1 the
        // panel depth.
        int[] arr = LuaManager.CallFunc_Mutiple(self.widgetName + ".SetParam", new object[] { });
        panelType = arr[0];
        panel.depth = arr[1];


        // Inactive children are included. Scroll views stack just above the panel in hierarchy
        // order: with a panel depth of 10 and three scroll views, they get 11, 12 and 13. Each
        // scroll view needs its own UIPanel.
        UIScrollView[] scrolls = transform.GetComponentsInChildren<UIScrollView>(true);
        for(int i = 0; i < scrolls.Length; i++)
        {
            scrolls[i].GetComponent<UIPanel>().depth = panel.depth + i + 1;
        }
        
        showTime = Time.time;
        gameObject.transform.localPosition = Vector3.zero;
        if (panelType == PanelType.SkinPanel)
        {
            if (mask == null)
            {
                // Built once from UIManager's mask template; a texture depth of -100 draws it
                // behind the panel's other widgets.
                mask = ResouceHelper.AddChild(this.gameObject, UIManager.instance.mask);
                mask.name = "mask";
                mask.GetComponent<UITexture>().depth = -100;
            }
            // Added with += on each show and removed with -= on hide, so show and hide are
            // expected to alternate; two shows without a hide register the handler twice. A panel
            // that cannot close gets none.
            if (canClose) UIEventListener.Get(mask).onClick += onClickMask;
        }
        gameObject.SetActive(true);

        isShowing = true;
    }
    public void hide()
    {
        // Deactivating first runs OnDisable, and through it the Lua OnDisable once isInitFinsh is
        // set.
        gameObject.SetActive(false);
        isShowing = false;
        if (panelType == PanelType.SkinPanel)
        {
            // Skin panels are also reported to UIManager by widgetName.
            UIManager.instance.hideSkinPanel(self.widgetName);
        }
        // Removing a handler that was never added leaves onClick unchanged, so this works whether
        // or not show attached one.
        if (mask != null) UIEventListener.Get(mask).onClick -= onClickMask;

    }

    void onClickMask(GameObject go)
    {
        hide();
    }
    public void RemoveMaskClick()
    {
        // Once called, the backdrop no longer hides the panel for the rest of this panel's life,
        // since show only re-adds the handler while canClose is set.
        canClose = false;
        if (mask != null) UIEventListener.Get(mask).onClick -= onClickMask;
    }
    public void AddPress(GameObject go, LuaFunction luafunc)
    {
        // Replaces any onPress handler on go; Lua gets go and the pressed flag.
        UIEventListener.Get(go).onPress = presses[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate (GameObject o, bool b)
        {
            luafunc.Call(new object[] { go, b });
        };
    }

    public void RemovePresss(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        UIEventListener.Get(go).onPress -= TakeDelegate(presses, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    public void AddHover(GameObject go, LuaFunction luafunc)
    {
        // Lua gets go and the hover flag; RemoveHover subtracts the delegate stored in hovers.
        UIEventListener.Get(go).onHover = hovers[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate (GameObject o, bool b)
        {
            luafunc.Call(new object[] { go, b });
        };
    }

    public void RemoveHover(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        UIEventListener.Get(go).onHover -= TakeDelegate(hovers, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    public void AddDrag(GameObject go, LuaFunction luafunc)
    {
        // Lua gets go and the Vector2 the listener reports.
        UIEventListener.Get(go).onDrag = drags[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate (GameObject o, Vector2 v)
        {
            luafunc.Call(new object[] { go, v });
        };
    }
    public void AddValueChange(UISlider slider, LuaFunction func)
    {
        // A slider change runs DoValueChange, which calls this panel's Lua DoValueChange with no
        // arguments.
        EventDelegate ed = new EventDelegate(DoValueChange);
        slider.onChange.Add(ed);
    }

    public void DoValueChange()
    {
        LuaManager.CallFunc_Void(self.widgetName + ".DoValueChange", new object[] { });
    }

    public void RemoveValueChange(UISlider slider)
    {
        // Clears every delegate on onChange, including any that AddChange added.
        slider.onChange.Clear();
    }

    public void RemoveDrag(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        UIEventListener.Get(go).onDrag -= TakeDelegate(drags, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    public void AddDragOut(GameObject go, LuaFunction luafunc)
    {
        UIEventListener.Get(go).onDragOut = dragOuts[new KeyValuePair<GameObject, LuaFunction>(go, luafunc)] = delegate (GameObject o)
        {
            luafunc.Call(new object[] { go });
        };
    }

    public void RemoveDragOut(GameObject go, LuaFunction luafunc)
    {
        if (go == null || luafunc == null) return;
        UIEventListener.Get(go).onDragOut -= TakeDelegate(dragOuts, go, luafunc);
        luafunc.Dispose();
        luafunc = null;
    }

    Dictionary<KeyValuePair<UISlider, LuaFunction>, EventDelegate> changes = new Dictionary<KeyValuePair<UISlider, LuaFunction>, EventDelegate>();
    public void AddChange(UISlider slider, LuaFunction luafunc)
    {
        if (slider == null || luafunc == null) return;
        // The closure hands Lua the slider's GameObject. The EventDelegate is kept in changes so
        // RemoveChange can remove that exact instance with EventDelegate.Remove.
        EventDelegate ed = new EventDelegate(delegate
        {
            luafunc.Call(new object[] { slider.gameObject });
        });
        changes[new KeyValuePair<UISlider, LuaFunction>(slider, luafunc)] = ed;
        slider.onChange.Add(ed);
    }

    public void RemoveChange(UISlider slider, LuaFunction luafunc)
    {
        if (slider == null || luafunc == null) return;
        EventDelegate.Remove(slider.onChange, TakeDelegate(changes, slider, luafunc));
        luafunc.Dispose();
        luafunc = null;
    }
    
    // The submit delegates AddInputEvent made, by input and Lua function, for RemoveInputEvent.
    Dictionary<KeyValuePair<UIInput, LuaFunction>, EventDelegate> inputEvents = new Dictionary<KeyValuePair<UIInput, LuaFunction>, EventDelegate>();
    public void AddInputEvent(UIInput input, LuaFunction luafunc)
    {
        if (input == null || luafunc == null) return;
        // On submit, Lua receives the input's GameObject; EventDelegate.Add places the delegate on
        // onSubmit.
        EventDelegate ev = new EventDelegate(delegate
        {

            luafunc.Call(new object[] { input.gameObject });
        });
        inputEvents[new KeyValuePair<UIInput, LuaFunction>(input, luafunc)] = ev;
        EventDelegate.Add(input.onSubmit, ev);
    }
    public void RemoveInputEvent(UIInput input, LuaFunction luafunc)
    {
        if (input == null || luafunc == null) return;
        // Takes the submit delegate stored by AddInputEvent off onSubmit.
        EventDelegate.Remove(input.onSubmit, TakeDelegate(inputEvents, input, luafunc));
    }
}
