using UnityEngine;

// A click and double-click listener of its own, beside UIEventListener, for buttons that play no
// click sound; raised by SendMessage("OnClick"/"OnDoubleClick") like UIEventListener.
public class NOSoundListener : MonoBehaviour
{
    public UIEventListener.VoidDelegate onClick, onDoubleClick;

    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }

    public static NOSoundListener Get(GameObject go)
    {
        var l = go.GetComponent<NOSoundListener>();
        return l != null ? l : go.AddComponent<NOSoundListener>();
    }
}
