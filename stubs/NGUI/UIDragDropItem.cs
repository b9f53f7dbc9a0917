// Stands in for NGUI's UIDragDropItem: a press followed by OnDrag moves the item; OnPress(false)
// or OnDragEnd drops it on UICamera.hoveredObject, which receives OnDrop(item), and the grid it
// belongs to repositions.
using UnityEngine;

public class UIDragDropItem : MonoBehaviour
{
    protected bool mPressed, mDragging;

    public bool isDragging { get { return mDragging; } }

    protected virtual void OnPress(bool isPressed)
    {
        if (!isPressed && mDragging) StopDragging(UICamera.hoveredObject);
        mPressed = isPressed;
    }

    protected virtual void OnDragStart()
    {
        if (mPressed && !mDragging) StartDragging();
    }

    protected virtual void OnDrag(Vector2 delta)
    {
        if (!mPressed) return;
        if (!mDragging) StartDragging();
        OnDragDropMove(delta);
    }

    protected virtual void OnDragEnd()
    {
        if (mDragging) StopDragging(UICamera.hoveredObject);
    }

    protected virtual void StartDragging()
    {
        mDragging = true;
        OnDragDropStart();
    }

    protected virtual void StopDragging(GameObject surface)
    {
        mDragging = false;
        mPressed = false;
        OnDragDropRelease(surface);
        OnDragDropEnd();
    }

    protected virtual void OnDragDropStart() { }

    protected virtual void OnDragDropMove(Vector2 delta)
    {
        transform.localPosition += new Vector3(delta.x, delta.y, 0f);
    }

    /// <summary>
    /// NGUI's release also moves the item under a UIDragDropContainer found above the surface, or
    /// back to its old parent; here the item keeps its parent.
    /// </summary>
    protected virtual void OnDragDropRelease(GameObject surface)
    {
        if (surface != null) surface.SendMessage("OnDrop", gameObject, SendMessageOptions.DontRequireReceiver);
        UIGrid grid = transform.parent != null ? transform.parent.GetComponent<UIGrid>() : null;
        if (grid != null) grid.repositionNow = true;
    }

    protected virtual void OnDragDropEnd() { }
}
