/*
 * Places prefab copies or existing objects under a parent with a reset local transform and the
 * parent's layer, and loads icon textures from a fixed asset bundle through ResourceManager.
 */
using System;
using UnityEngine;

public class ResouceHelper
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        if (prefab == null || parent == null)
        {
            // On a null argument it logs an error and returns a new empty GameObject, so callers
            // never get null from this branch.
            UnityEngine.Debug.LogError("添加子对象不能创空值");
            return new GameObject();
        }
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            // Assigning parent keeps the world transform, so the local values are reset afterwards
            // to put the object at the parent's origin with unit scale.
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    public static GameObject AddInstance(GameObject parent, GameObject instance)
    {
        if (instance == null || parent == null)
        {
            UnityEngine.Debug.LogError("添加子对象不能创空值");
            return new GameObject();
        }
        if (instance != null && parent != null)
        {
            Transform t = instance.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            instance.layer = parent.layer;
        }
        return instance;
    }

    public static Texture2D loadDefaultIcon(string iconName)
    {
        string name = "textures_gp_icon";
        // LoadRes runs before GetAssetBundleFromDic so that the bundle can be fetched; an unknown
        // icon name makes LoadAsset return null.
        ResourceManager.LoadRes(name);
        AssetBundle ab = ResourceManager.GetAssetBundleFromDic(name);
        return ab.LoadAsset<Texture2D>(iconName);
    }
}
