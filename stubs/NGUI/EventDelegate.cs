// Stands in for NGUI's EventDelegate, UIEventListener and UISlider.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    Callback mCallback;

    public EventDelegate(Callback call) { mCallback = call; }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public override bool Equals(object obj)
    {
        var d = obj as EventDelegate;
        return d != null ? d.mCallback == mCallback : obj is Callback && (Callback)obj == mCallback;
    }

    public override int GetHashCode() { return mCallback == null ? 0 : mCallback.GetHashCode(); }

    // Runs every delegate of the list; a callback may change the list meanwhile.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        // Delegates stay in the list after they run because this stub has no one-shot flag,
        // whereas NGUI's EventDelegate removes one-shot delegates once they have run.
        foreach (var d in list.ToArray()) if (d != null) d.Execute();
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (!list.Contains(ev)) list.Add(ev);
    }

    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        return list != null && list.Remove(ev);
    }
}

// Receives the events NGUI's camera sends with SendMessage and hands them to the delegates.
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);

    /// <summary>
    /// Only these events are forwarded here, whereas NGUI's listener also has delegates such as
    /// onSelect, onScroll, onDrop and onKey.
    /// </summary>
    public VoidDelegate onClick, onDoubleClick, onDragOver, onDragOut;
    public BoolDelegate onPress, onHover;
    public VectorDelegate onDrag;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDragOver(GameObject dragged) { if (onDragOver != null) onDragOver(gameObject); }
    void OnDragOut(GameObject dragged) { if (onDragOut != null) onDragOut(gameObject); }

    public static UIEventListener Get(GameObject go)
    {
        var l = go.GetComponent<UIEventListener>();
        return l != null ? l : go.AddComponent<UIEventListener>();
    }
}

public class UISlider : MonoBehaviour
{
    public static UISlider current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    float mValue = 1f;

    // 0..1; a change runs onChange with current set to this slider.
    public float value
    {
        get { return mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == mValue) return;
            // Only the stored number changes here, whereas NGUI's slider also moves its foreground
            // and thumb to match the new value.
            mValue = v;
            current = this;
            EventDelegate.Execute(onChange);
            current = null;
        }
    }
}
