/*
 * Loads effect prefabs from asset bundles and places instances under UI parents, caching prefabs
 * and bundles across scenes. Awake makes the component a persistent singleton and loads the
 * manifest bundle once into the static mainAb. AddEffect takes a cached prefab or calls
 * LoadEffect. LoadEffect first loads the dependencies the manifest lists, then the effect bundle,
 * each looked up in downloaded resources before StreamingAssets. The instance gets its sorting
 * order and, for Spine animations, starts playing. The Auto methods schedule its destruction, and
 * ClearCache unloads every cached bundle.
 */
using UnityEngine;
using System.Collections.Generic;
using Spine.Unity;

public class EffectManager : MonoBehaviour
{
    public static EffectManager instance = null;
    public Dictionary<string, GameObject> effectList = new Dictionary<string, GameObject>();

    public Dictionary<string, GameObject> dontDestoryObj = new Dictionary<string, GameObject>();

    /// <summary>
    /// Static, keyed by bundle name without extension and shared by every instance; ClearCache
    /// empties it but leaves mainAb loaded.
    /// </summary>
    public static Dictionary<string, AssetBundle> allBundle = new Dictionary<string, AssetBundle>();

    public static AssetBundle mainAb = null;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
        // mainAb is static, so a manager created later reuses the manifest already loaded.
        if (mainAb == null)
        {
            LoadMainAB();
        }
    }

    void LoadMainAB()
    {
        if (mainAb != null)
        {
            return;
        }

        string folder = MyUtil.GetPlatformFolder(Application.platform);

        string path = MyUtil.LoadResAssetsPath() + "effect_" + folder;

        if (!MyUtil.checkFileExist(path))
        {
            path = MyUtil.LoadResAtStreamAssets() + "Effect/" + folder + "/effect_" + folder;
        }

        mainAb = AssetBundle.LoadFromFile(path);
    }

    void AddDependencies(string bundleName)
    {
        // Dependency names come back with their extension, e.g. effect_common.unity3d, and are
        // cached under effect_common.
        AssetBundleManifest manifest = (AssetBundleManifest)mainAb.LoadAsset("AssetBundleManifest");
        string[] names = manifest.GetAllDependencies(bundleName + ".unity3d");
        for (int i = 0; i < names.Length; i++)
        {
            string name = names[i].Substring(0, names[i].LastIndexOf('.'));
            if (!allBundle.ContainsKey(name))
            {
                string path = string.Empty;

                // A copy in the downloaded resource folder is used before the one in
                // StreamingAssets, as with the main bundle.
                path = MyUtil.LoadResAssetsPath() + names[i];
                if (!MyUtil.checkFileExist(path))
                {
                    path = MyUtil.LoadResAtStreamAssets() + "Effect/" + GetPlatformFolder(Application.platform) + "/" + names[i];
                }

                AssetBundle ab = AssetBundle.LoadFromFile(path);
                if (ab != null)
                {
                    allBundle.Add(name, ab);
                }
                else
                {
                    Debug.LogError("资源不存在：" + bundleName);
                }
            }
        }
    }

    GameObject LoadEffect(string bundleName, string effectName, GameObject parent)
    {
        AddDependencies(bundleName);

        string path = string.Empty;

        AssetBundle ab = null;
        if (allBundle.ContainsKey(bundleName))
        {
            ab = allBundle[bundleName];
        }
        else
        {
            path = MyUtil.LoadResAssetsPath() + bundleName + ".unity3d";
            if (!MyUtil.checkFileExist(path))
            {
                path = MyUtil.LoadResAtStreamAssets() + "Effect/" + GetPlatformFolder(Application.platform) + "/" + bundleName + ".unity3d";
            }
            ab = AssetBundle.LoadFromFile(path);

            if (ab != null)
            {
                allBundle.Add(bundleName, ab);
            }
        }

        if (ab != null)
        {
            GameObject source = ab.LoadAsset<GameObject>(effectName);
            if (source == null)
            {
                Debug.LogError("资源不存在：" + effectName);
                return null;
            }

            // Only direct children of the loaded prefab get the NGUI layer; deeper descendants
            // keep theirs.
            for (int i = 0; i < source.transform.childCount; i++)
            {
                source.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("NGUI");
            }

            // The prefab, not an instance, is cached, so later calls for the same name skip bundle
            // loading.
            effectList.Add(effectName, source);
            return source;
        }
        else
        {
            Debug.LogError("资源不存在：" + bundleName);
        }
        return null;
    }

    /// <summary>
    /// Windows reuses the Android bundles and macOS the iOS ones; any other platform returns null,
    /// which adds nothing when concatenated into a path.
    /// </summary>
    string GetPlatformFolder(RuntimePlatform target)
    {
        switch (target)
        {
            case RuntimePlatform.Android:
                return "Android";
            case RuntimePlatform.IPhonePlayer:
                return "IOS";
            case RuntimePlatform.WebGLPlayer:
                return "WebPlayer";
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.WindowsEditor:
                return "Android";
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
                return "IOS";
        }
        return null;
    }


    /// <summary>
    /// 从assetbundle资源中实例化特效，适用于NGUI界面。实例化的特效有 需要手动删除的风险，，
    /// 而自动销毁的特效 ，需要销毁特效直接调用  RemoveDestroyEffect（）
    /// </summary>
    public GameObject AddEffect(string effectName, int sortLayer, bool isLoop, GameObject parent, Vector3 pos)
    {
        GameObject effect = null;
        // Effects are cached by effectName, while their bundle is always named effect_ plus that
        // name.
        string bundleName = "effect_" + effectName;

        if (effectList.ContainsKey(effectName))
        {
            effect = effectList[effectName];
        }
        else
        {
            effect = LoadEffect(bundleName, effectName, parent);
        }
        if (effect != null)
        {
            effect = ResouceHelper.AddChild(parent, effect);
            effect.SetActive(true);
            effect.transform.localPosition = pos;
            // Spine effects get an absolute sorting order and play the clip named animation with
            // no mixing; other effects have sortLayer added to each renderer's order. Example:
            // renderers at 1 and 3 with sortLayer 10 end at 11 and 13.
            SkeletonAnimation skeletonAnimation = effect.GetComponent<SkeletonAnimation>();
            if (skeletonAnimation != null)
            {
                effect.GetComponent<Renderer>().sortingOrder = sortLayer;
                skeletonAnimation.SkeletonDataAsset.defaultMix = 0.0f;
                skeletonAnimation.state.SetAnimation(0, "animation", isLoop);
            }
            else
            {
                Renderer[] renderers = effect.GetComponentsInChildren<Renderer>();
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].sortingOrder += sortLayer;
                }
            }
        }

        if (effect != null)
        {
            // Only the newest instance per name is kept, so after adding an effect twice
            // RemoveDestroyEffect reaches only the second.
            dontDestoryObj[effectName] = effect;
        }
        return effect;
    }


    public void AutoDestroyEffect(string effectName, int sortLayer, float time, GameObject parent, Vector3 pos)
    {
        GameObject effect = AddEffect(effectName, sortLayer, false, parent, pos);
        // The instance is destroyed time seconds after creation, whatever its animation length.
        Destroy(effect, time);
    }

    public float AutoDestoryEffect2(string effectName, int sortLayer, GameObject parent, Vector3 pos)
    {
        GameObject effect = AddEffect(effectName, sortLayer, false, parent, pos);

        SkeletonAnimation anim = effect.transform.GetComponent<SkeletonAnimation>();

        // Requires a SkeletonAnimation with a clip named animation; its duration is both the
        // destroy delay and the return value.
        float time = anim.state.Data.SkeletonData.FindAnimation("animation").Duration;

        Destroy(effect, time);

        return time;
    }


    /// <summary>
    /// 实例化特效，动画播放一次后自动销毁特效
    /// </summary>
    public void AutoFaceEffect(string effectName, int sortLayer, GameObject parent, Vector3 pos)
    {
        GameObject effect = AddEffect(effectName, sortLayer, false, parent, pos);

        SkeletonAnimation anim = effect.transform.GetComponent<SkeletonAnimation>();
        Destroy(effect, anim.state.Data.SkeletonData.FindAnimation("animation").Duration);
    }


    public void AutoFaceEffect2(string effectName, int sortLayer, float time, GameObject parent, Vector3 pos)
    {
        // Plays looping but is still destroyed after time seconds.
        GameObject effect = AddEffect(effectName, sortLayer, true, parent, pos);

        Destroy(effect, time);
    }


    /// <summary>
    /// 移除自动销毁的特效
    /// </summary>
    public void RemoveDestroyEffect(string effectName)
    {
        if (dontDestoryObj.ContainsKey(effectName))
        {
            GameObject go = dontDestoryObj[effectName];
            // Removed from the map before Destroy, so a second call for the same name does
            // nothing.
            dontDestoryObj.Remove(effectName);
            Destroy(go);
        }
    }

    public void ClearCache()
    {
        effectList.Clear();

        foreach (AssetBundle ab in allBundle.Values)
        {
            if (ab != null)
            {
                // Unload(true) also unloads assets loaded from these bundles, so effects already
                // placed can lose them.
                ab.Unload(true);
            }
        }
        allBundle.Clear();
    }
}
