using UnityEngine;

// Lays out a seat's discarded tiles (the active children, in child order) in lines of maxNum
// (0: one line): tile i takes line i / maxNum, slot i % maxNum. Horizontal: slots step cellWidth
// along x and lines step -cellHeight along y; Vertical: slots step -cellHeight along y and lines
// step cellWidth along x (negative cell sizes turn the directions round for the other seats).
// init's x is where the slots of a line start along the line (slot 0 at x); with startOneLine only
// line one starts at x, like a first-line indent, and the following lines start at 0.
public class ChupaiGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }
    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth, cellHeight;
    public int maxNum;
    public bool startOneLine;
    float startX;

    void Start()
    {
        Reposition();
    }

    public void init(float x, float w, float h, int num)
    {
        startX = x;
        cellWidth = w;
        cellHeight = h;
        maxNum = num;
        Reposition();
    }

    public void Reposition()
    {
        int n = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            int line = maxNum > 0 ? n / maxNum : 0, slot = maxNum > 0 ? n % maxNum : n;
            n++;
            float along = (startOneLine && line > 0 ? 0f : startX) + slot * (arrangement == Arrangement.Horizontal ? cellWidth : cellHeight);
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(along, -line * cellHeight, z)
                : new Vector3(line * cellWidth, -along, z);
        }
    }
}
