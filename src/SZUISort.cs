/*
 * Sets this object's MeshRenderer sorting order from sortOrder at Start, and again whenever
 * SetUIOrder is called.
 */
using UnityEngine;



public class SZUISort : MonoBehaviour
{

    public int sortOrder = 1;


    void Start()
    {
        SetUIOrder(sortOrder);
    }

    public void SetUIOrder(int sortOrder)
    {
        this.sortOrder = sortOrder;
        // Without a MeshRenderer the value is stored but has no effect.
        if (transform.GetComponent<MeshRenderer>() != null)
        {
            Renderer render = transform.GetComponent<MeshRenderer>();
            render.sortingOrder = sortOrder;
        }
    }


}
