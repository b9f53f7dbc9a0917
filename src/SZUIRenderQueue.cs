/*
 * Puts every material on this object and its child renderers into one render queue, in edit mode
 * too. It reapplies the queue every frame unless runOnlyOnce turns it off after the first pass in
 * play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SZUIRenderQueue : MonoBehaviour
{

    public bool runOnlyOnce;

    public int renderQueue = 3000;
    void Start()
    {
        Update();
    }


    void Update()
    {
        Renderer[] renders = this.GetComponentsInChildren<Renderer>();
        foreach (Renderer render in renders)
        {
            if (render != null)
            {
                // sharedMaterials changes the material assets themselves, so every renderer that
                // uses them gets the new queue.
                Material[] materials = render.sharedMaterials;
                if (materials == null) continue;
                for (int i = 0; i < materials.Length; i++)
                {
                    if (materials[i] != null)
                    {
                        materials[i].renderQueue = renderQueue;
                    }
                }
            }
        }
        // Outside play mode, such as in the editor, the script keeps running even when runOnlyOnce
        // is set.
        if (runOnlyOnce && Application.isPlaying)
        {
            this.enabled = false;
        }
    }
}
