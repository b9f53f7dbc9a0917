/*
 * Works like IndexGrid, but every comparison is reversed: laizi-id items go last and the rest sort
 * by descending numeric name before depths are assigned.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class IndexGridTwo : UIGrid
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
        // Every child's name must parse as an int, or CompareList throws FormatException.
        list.Sort(CompareList);

        int depth = 0;

        for (int i = 0; i < list.Count; i++)
        {
            depth++;
            list[i].GetComponent<UISprite>().depth = depth - 1;
            // Depths rise along the sorted list: item i gets i for its sprite and i+1 for its
            // first child's sprite.
            list[i].GetChild(0).GetComponent<UISprite>().depth = depth;
        }
    }

    private int CompareList(Transform a, Transform b)
    {
        int idA = int.Parse(a.gameObject.name);
        int idB = int.Parse(b.gameObject.name);

        //变成癞子
        if (idA == laiziId && idB != laiziId)
        {
            // With laiziId 5, comparing 5 with 9 returns 1, so the laizi item ends up after every
            // other item.
            return 1;
        }
        else if (idA != laiziId && idB == laiziId)
        {
            return -1;
        }

        if (idA > idB)
        {
            // Higher ids come first: 7 against 3 returns -1.
            return -1;
        }
        else if (idA < idB)
        {
            return 1;
        }
        else
        {
            return 1;
        }
    }
}
