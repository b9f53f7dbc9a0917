/*
 * Keeps a registry of UI panels loaded from asset bundles and tracks which ones are shown.
 * initPanel instantiates a panel prefab from bundle "prefab_" plus the lowercased name under the
 * NGUI UIRoot, attaches Self and BasePanel components, leaves it inactive and records it in
 * gamePanels. showPanel then shows it, hides the previously shown modules panel when a modules
 * panel opens, and pushes closable skin panels onto a stack that the Android back key works from.
 * currentPanels holds the names of shown panels, and showPanel uses it to ignore duplicates.
 * Widgets are created the same way but placed under a given parent and kept out of the registry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using LuaInterface;

/// <summary>
/// UI管理器
/// </summary>
public class UIManager : MonoBehaviour
{
    [HideInInspector]
    public GameObject UIRoot;
    [HideInInspector]
    public GameObject mask;
    public static UIManager instance;
    /// <summary>
    /// Each entry pairs a name with its BasePanel; lookups scan linearly, and containsKey and
    /// getPanel act on the first match.
    /// </summary>
    List<PanelContent> gamePanels = new List<PanelContent>();		//所有游戏页面的列表
    /// <summary>
    /// Names added by showPanel and removed by hideSkinPanel or hideCurrentPanel.
    /// </summary>
    List<string> currentPanels = new List<string>();		//当前显示的页面列表
    /// <summary>
    /// Panels named here are skipped by checkOutDatePanel; initDontDestroyPanels adds nothing to it
    /// in this code.
    /// </summary>
    List<string> dontDestroyPanels = new List<string>();		//不会销毁的页面列表
    /// <summary>
    /// Closable skin panels in the order shown; the Android back key acts on the top one.
    /// </summary>
    Stack<BasePanel> disPlayPanels = new Stack<BasePanel>();
    void Awake()
    {
        // Throws if no UIRoot component exists in the scene when this Awake runs.
        this.UIRoot = FindObjectOfType<UIRoot>().gameObject;
    }
    /// <summary>
    /// 把UI当成部件使用
    /// </summary>
    public LuaTable AddUIWidget(GameObject parent, string widgetName)
    {
        // Only the bundle name is lowercased: widget "ChatItem" loads asset "ChatItem" from bundle
        // "prefab_chatitem".
        string bundleName = "prefab_" + widgetName.ToLower();
        ResourceManager.LoadRes(bundleName);
        var bundle = ResourceManager.GetAssetBundleFromDic(bundleName);
        var prefab = bundle.LoadAsset(widgetName) as GameObject;
        GameObject go = ResouceHelper.AddChild(parent ,prefab);
        LuaManager.Require(widgetName);
        // The Lua module must be named exactly as the widget and expose New; the table it returns
        // is stored on the Self component and returned to the caller.
        LuaTable widgetTable = LuaManager.CallFunc_Luatable(widgetName + ".New");
        Self s = go.AddComponent<Self>();
        s.self = widgetTable;
        s.widgetName = widgetName;
        go.AddComponent<BaseWidget>();
        return widgetTable;
    }

    public GameObject AddUIWidgetNoScript(GameObject parent, string widgetName)
    {
        string bundleName = "prefab_" + widgetName.ToLower();
        ResourceManager.LoadRes(bundleName);
        var bundle = ResourceManager.GetAssetBundleFromDic(bundleName);
        var prefab = bundle.LoadAsset(widgetName) as GameObject;
        // Same bundle load and instantiation as AddUIWidget, with no Lua module or extra
        // components.
        return ResouceHelper.AddChild(parent, prefab);
    }

    
    public GameObject AddUIWidgetWithScript(GameObject parent, string widgetName)
    {
        string bundleName = "prefab_" + widgetName.ToLower();
        ResourceManager.LoadRes(bundleName);
        var bundle = ResourceManager.GetAssetBundleFromDic(bundleName);
        var prefab = bundle.LoadAsset(widgetName) as GameObject;
        GameObject go = ResouceHelper.AddChild(parent, prefab);
        // Strips "(Clone)" from the instance name so the Lua module name matches the prefab, e.g.
        // "Card(Clone)" becomes "Card"; the resulting panel is not added to gamePanels.
        LuaManager.Require(go.name.Replace("(Clone)", String.Empty));
        Self s = go.AddComponent<Self>();
        s.widgetName = go.name.Replace("(Clone)", String.Empty);
        go.AddComponent<BasePanel>();
        return go;
    }

    void Start()
    {
        // Uses GetAssetBundleFromDic without LoadRes, so prefab_mask must already be loaded before
        // Start runs.
        var bundle = ResourceManager.GetAssetBundleFromDic("prefab_mask");
        mask = bundle.LoadAsset("mask") as GameObject;
        Resources.UnloadUnusedAssets();
        // instance is assigned in Start rather than Awake, so scripts that read UIManager.instance
        // in their own Awake see null.
        instance = this;
        LuaManager.DoFile("UIMgr");
        initDontDestroyPanels();
        StartCoroutine(preloadPanel());
    }

    /**
     *初始化不会被销毁的panel列表
     */
    public void initDontDestroyPanels()
    {

    }

    /**
     * 预加载面板
     */
    IEnumerator preloadPanel()
    {
        yield return 0;
    }


    /**
     *循环检测需要销毁的面板 
     */
    public IEnumerator checkOutDatePanel()
    {
        // Time is captured once so every panel in this pass is compared against the same moment.
        float currentTime = Time.time;

        for (int i = 0; i < gamePanels.Count; i++)
        {
            string panelName = gamePanels[i].panelName;
            BasePanel panel = gamePanels[i].basePanel;
            //是否超时
            //是否激活状态
            //开始销毁

            if (dontDestroyPanels.Contains(panelName))
            {
                continue;
            }

            // Active panels are never destroyed, however long ago they were shown.
            if (panel.gameObject.activeSelf)
            {
                continue;
            }
            if (panelIsTimeOut(currentTime, panel))
            {
                Debug.Log("destroy：" + panelName);
                // Removing shifts later entries down, and i-- keeps the loop from skipping them:
                // removing index 2 of 5 moves the old index 3 into slot 2, which is checked next.
                gamePanels.Remove(gamePanels[i]);
                i--;
                // Unity performs the Destroy at the end of the current frame, after the panel has
                // already left the registry.
                StartCoroutine(destroyPanel(panel));
            }
        }

        yield return new WaitForSeconds(0f);
    }

    public IEnumerator destroyPanel(BasePanel basePanel)
    {
        Destroy(basePanel.gameObject);
        yield return new WaitForSeconds(0);
    }

    public void showPanel(string panelName)
    {
        // A name already in currentPanels is ignored, so reopening needs a hide that removed the
        // name first.
        if (currentPanels.Contains(panelName))
        {
            return;
        }
        BasePanel panel = initPanel(panelName);

        if (panel == null)
        {
            throw new UnityException("不存在当前UI：" + panelName);
        }
        StartCoroutine(showPanel(panel, panelName));
    }

    IEnumerator showPanel(BasePanel basePanel, string panelName)
    {
        // The new panel is shown before hideCurrentPanel runs, but its name is added to
        // currentPanels only afterwards, so it cannot be the modules panel being hidden.
        basePanel.isInitFinsh = true;
        basePanel.show();
        if (basePanel.panelType == PanelType.ModulesPanel)
        {
            hideCurrentPanel();
        }
        else if(basePanel.panelType == PanelType.SkinPanel)
        {
            // Skin panels that cannot close are shown but never pushed, so the back key passes
            // over them.
            if (basePanel.canClose)
            {
                disPlayPanels.Push(basePanel);
            }
        }
        currentPanels.Add(panelName);
        yield return 0;
    }

    /**
     * 创建UI预设体 
     */
    public BasePanel initPanel(string panelName)
    {
        BasePanel newBasePanel = null;
        // A panel is created once; later calls reuse the registered instance, so its state carries
        // over between shows.
        if (!containsKey(panelName))
        {
            string bundleName = "prefab_" + panelName.ToLower();
            ResourceManager.LoadRes(bundleName);
            var bundle = ResourceManager.GetAssetBundleFromDic(bundleName);
            GameObject go = Instantiate(bundle.LoadAsset(panelName)) as GameObject;
            // Assigning parent keeps the world transform, so the scale is reset to one afterwards.
            go.transform.parent = UIRoot.transform;
            go.transform.localScale = Vector3.one;
            LuaManager.Require(panelName);
            Self s = go.AddComponent<Self>();
            s.widgetName = panelName;
            newBasePanel = go.AddComponent<BasePanel>();
            // New panels start inactive and appear only when showPanel calls show.
            newBasePanel.gameObject.SetActive(false);
            PanelContent panel = new PanelContent();
            panel.panelName = panelName;
            panel.basePanel = newBasePanel;
            gamePanels.Add(panel);
        }
        else
        {
            newBasePanel = getPanel(panelName);
        }
        return newBasePanel;
    }

    public bool containPanel(string name)
    {
        if (containsKey(name))
        {
            return true;
        }
        return false;
    }

    /**
     * 根据UI面板类型 隐藏相应的
     */
    void hideCurrentPanel()
    {
        // At most one name is removed, because the break ends the loop right after Remove shifts
        // the list.
        for (int i = 0; i < currentPanels.Count; i++)
        {
            if (containsKey(currentPanels[i]))
            {
                BasePanel ps = getPanel(currentPanels[i]);
                if (ps.panelType == PanelType.ModulesPanel)
                {
                    ps.hide();
                    currentPanels.Remove(currentPanels[i]);
                    break;
                }
            }
        }
    }

    public void hideSkinPanel(string panelName)
    {
        if (currentPanels.Contains(panelName))
        {
            // RemoveAll drops every copy of the name; the stack is only touched on Android,
            // matching the back-key handling in Update.
            currentPanels.RemoveAll(b => b == panelName);
        }
        if (Application.platform == RuntimePlatform.Android)
        {
            if (disPlayPanels != null && disPlayPanels.Count > 0 && disPlayPanels.Peek() == getPanel(panelName))
            {
                // Pops the top of the stack only when it is the panel named; a panel that cannot
                // close was never pushed.
                disPlayPanels.Pop();
            }
        }
    }

    public void hideAllSkinPanel()
    {
        for (int i = 0; i < gamePanels.Count; i++)
        {
            if (gamePanels[i].basePanel.panelType == PanelType.SkinPanel)
            {
                if (currentPanels.Contains(gamePanels[i].panelName))
                {
                    // Calls hide on each shown skin panel; currentPanels and the stack are not
                    // changed here.
                    gamePanels[i].basePanel.hide();
                }
            }
        }
    }

    /**
     * 判断当前UI是否超时
     */
    bool panelIsTimeOut(float currentTime, BasePanel basePanel)
    {
        // Measured in Time.time seconds, so a panel shown at 100 and checked at 700 has timed out.
        if (currentTime - basePanel.showTime >= 600)
        {
            return true;
        }
        return false;
    }
    public int NGUIHeight
    {
        get
        {
            // heightTimes is activeHeight divided by Screen.height, so multiplying back gives
            // activeHeight rounded up: 720 on a 1080-pixel screen gives 720.
            var nguiHeight = UIRoot.GetComponent<UIRoot>().activeHeight;
            var heightTimes = (float)nguiHeight / Screen.height;
            return Mathf.CeilToInt(Screen.height * heightTimes);
        }
    }

    public int NGUIWidth
    {
        get
        {
            // Width uses the same factor, so a 1920x1080 screen with activeHeight 720 gives
            // ceil(1920 × 0.6667) = 1280.
            var nguiHeight = UIRoot.GetComponent<UIRoot>().activeHeight;
            var heightTimes = (float)nguiHeight / Screen.height;
            return Mathf.CeilToInt(Screen.width * heightTimes);
        }
    }
    /***
     * panelName 是否存在UI字典中
     */
    bool containsKey(string panelName)
    {
        for (int i = 0; i < gamePanels.Count; i++)
        {
            if (gamePanels[i].panelName == panelName)
            {
                return true;
            }
        }
        return false;
    }

    /**
     * 根据panelName取得脚本
     */
    public BasePanel getPanel(string panelName)
    {
        for (int i = 0; i < gamePanels.Count; i++)
        {
            if (gamePanels[i].panelName == panelName)
            {
                return gamePanels[i].basePanel;
            }
        }
        return null;
    }

    public bool isDisplayUI(string panelName)
    {
        return currentPanels.Contains(panelName);
    }

    public void DestroyChildren(Transform t)
    {
        try
        {
            bool isPlaying = Application.isPlaying;
            // The loop always takes child 0; in play mode the child is unparented first, because
            // Destroy waits until frame end and childCount would otherwise never drop.
            while (t.childCount != 0)
            {
                Transform c = t.GetChild(0);
                if (isPlaying)
                {
                    c.parent = null;
                    Destroy(c.gameObject);
                }
                else
                {
                    // Edit mode uses DestroyImmediate, since Destroy cannot be used outside play
                    // mode.
                    DestroyImmediate(c.gameObject);
                }
            }
        }
        catch (Exception error)
        {
            UnityEngine.Debug.logger.Log(error.Source);
            UnityEngine.Debug.logger.Log(error.StackTrace);
        }
    }

    /// <summary>
    /// 切换场景
    /// </summary>
    /// <param name="scenceName"></param>
    public void loadScence(string scenceName)
    {
        try {
            // Any exception from these removals is reported, and the unload, socket close and
            // scene load still run afterwards.
            DestroyImmediate(GameObject.Find("GameManager"));
            DestroyImmediate(GameObject.Find("AudioManager"));
            DestroyImmediate(GameObject.Find("PayManager"));
        }
        catch (Exception e)
        {
            BuglyObject.instance.SendReportException("切换场景",e.Message,e.StackTrace);
        }
        Resources.UnloadUnusedAssets();
        SocketManager.GetInstance().Closed();
        SceneManager.LoadScene(scenceName);
    }



    /// <summary>
    /// 监听安卓手机返回键
    /// </summary>
    void Update()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // With closable panels on the stack, the back key closes the top one; with an
                // empty stack it shows the exit panel.
                if (disPlayPanels != null && disPlayPanels.Count > 0)
                {
                    CloseDisPlayPanel();
                }
                else
                {
                    ExitPanel.GetInstance().Show();
                }
                
            }
        }
    }
    public void ShowExit()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        // Asks the activity's AppExit method to end the app through JNI.
        currentActivity.Call("AppExit");
    }
    public void CloseDisPlayPanel()
    {
        try
        {
            if (disPlayPanels != null)
            {
                // Peek throws on an empty stack, and the catch reports that; Update calls this
                // only when the stack is non-empty.
                var panel = disPlayPanels.Peek();
                if (panel != null)
                {
                    // A closable panel still showing is hidden and left on the stack; one that is
                    // not showing or cannot close is popped, so the next back press reaches the
                    // panel below.
                    if (panel.canClose && panel.isShowing)
                    {
                        panel.hide();
                    }
                    else
                    {
                        disPlayPanels.Pop();
                    }
                }
            }
        }
        catch (Exception e)
        {
            BuglyObject.instance.SendReportException(e.Message.ToString(), e.StackTrace, string.Empty);
        }
        
    }
}

/// <summary>
/// One registry entry per created panel, pairing the prefab name with its BasePanel.
/// </summary>
public class PanelContent
{
    //UI Name
    public string panelName;
    //脚本基类
    public BasePanel basePanel;
}
//界面分类
public class PanelType
{
    /// <summary>
    /// Integer codes compared with BasePanel.panelType: opening a modules panel hides the shown
    /// one, while closable skin panels stack on top.
    /// </summary>
    public const int ModulesPanel = 1;
    public const int SkinPanel = 2;
}
