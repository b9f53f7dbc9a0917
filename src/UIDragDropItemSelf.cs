/*
 * A UIDragDropItem subclass whose drag-end handler only calls the base class.
 */
using UnityEngine;

public class UIDragDropItemSelf : UIDragDropItem
{
    protected override void OnDragEnd()
    {

        base.OnDragEnd();

    }
  
}
