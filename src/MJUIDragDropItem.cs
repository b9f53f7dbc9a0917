using UnityEngine;

// A hand tile's drag: ForceRelease drops the tile being dragged on the given object; losing the
// application focus mid-drag releases it on nothing, so its grid puts it back.
public class MJUIDragDropItem : UIDragDropItem
{
    public void OnApplicationFocus(bool isFocus)
    {
        if (!isFocus) ForceRelease(null);
    }

    public void ForceRelease(GameObject toRelease)
    {
        if (mDragging) StopDragging(toRelease);
        mPressed = false;
    }
}
