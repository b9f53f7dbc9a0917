// Stands in for NGUI's UIGrid: Reposition lays the children out in cells, line after line.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f, cellHeight = 200f;
    public bool hideInactive = true;
    public System.Comparison<Transform> onCustomSort;
    public bool repositionNow;
    protected bool mInitDone;

    protected virtual void Init() { mInitDone = true; }

    protected virtual void Start()
    {
        if (!mInitDone) Init();
        Reposition();
    }

    protected virtual void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    // Custom sorting uses onCustomSort, else the virtual Sort.
    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        if (sorting == Sorting.Alphabetic) list.Sort(SortByName);
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        else if (sorting == Sorting.Custom)
        {
            if (onCustomSort != null) list.Sort(onCustomSort);
            else Sort(list);
        }
        return list;
    }

    public static int SortByName(Transform a, Transform b) { return string.CompareOrdinal(a.name, b.name); }

    protected virtual void Sort(List<Transform> list) { list.Sort(SortByName); }

    // Horizontal: left to right, a new line below after maxPerLine; Vertical: top to bottom, a new
    // column to the right. maxPerLine 0 means one line.
    public virtual void Reposition()
    {
        if (!mInitDone) Init();
        List<Transform> list = GetChildList();
        // Unlike NGUI, there is no pivot offset, smooth animation or onReposition callback;
        // positions match NGUI's default top-left pivot.
        for (int i = 0; i < list.Count; i++)
        {
            int slot = maxPerLine > 0 ? i % maxPerLine : i, line = maxPerLine > 0 ? i / maxPerLine : 0;
            float z = list[i].localPosition.z;
            list[i].localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * slot, -cellHeight * line, z)
                : new Vector3(cellWidth * line, -cellHeight * slot, z);
        }
    }
}
