using System.Collections.Generic;
using UnityEngine;

public class IndexGrid : UIGrid
{
    private int laiziId;

    public void SetLaiZiId(int value)
    {
        laiziId = value;
    }
    protected override void Start()
    {
        base.Start();
    }

    protected override void Init()
    {
        base.Init();
    }

    protected override void Sort(List<Transform> list)
    {
        list.Sort(CompareList);

        int depth = 0;

        for (int i = 0; i < list.Count; i++)
        {
            depth++;
            list[i].GetComponent<UISprite>().depth = depth - 1;
            list[i].GetChild(0).GetComponent<UISprite>().depth = depth;
        }
    }

    private int CompareList(Transform a, Transform b)
    {
        int obj1 = int.Parse(a.gameObject.name);
        int obj2 = int.Parse(b.gameObject.name);

        //变成癞子
        if (obj1 == laiziId && obj2 != laiziId)
        {
            return -1;
        }
        else if (obj1 != laiziId && obj2 == laiziId)
        {
            return 1;
        }

        if (obj1 > obj2)
        {
            return 1;
        }
        else if (obj1 < obj2)
        {
            return -1;
        }
        else
        {
            return 1;
        }
    }
}
