using UnityEngine;



public class SZUISort : MonoBehaviour
{

    public int sortOrder;


    void Start()
    {
        SetUIOrder(1);
    }

    public void SetUIOrder(int sortOrder)
    {
        this.sortOrder = sortOrder;
        if (transform.GetComponent<MeshRenderer>() != null)
        {
            Renderer render = transform.GetComponent<MeshRenderer>();
            render.sortingOrder = sortOrder;
        }
    }


}
