/*
 * Sets up the persistent game object: Lua startup, logging and screen sleep, a shared lock panel
 * shown over the UI while waiting, and focus changes posted to the message center.
 */
using UnityEngine;


public class GameManager : MonoBehaviour
{
    /// <summary>
    /// 本地策划表版本号
    /// </summary>
    public const int languageVersion = 1;
    /// <summary>
    /// 是否打印log
    /// </summary>
    public bool isLog = true;

    /// <summary>
    /// 锁定界面层级
    /// </summary>
    private static int lockLayer = 100;
    /// <summary>
    /// 请求锁定界面
    /// </summary>
    public static GameObject lockPanel;

    /// <summary>
    /// Unloads the resource main bundle, creates the LuaManager prefab only when no object named
    /// LuaManager(Clone) exists, and initialises Lua only when no LuaClient instance is running.
    /// </summary>
    void Awake()
    {
        ResourceManager.UnLoadMainAB();

        //加载lua管理
        if (GameObject.Find("LuaManager(Clone)") == null)
        {
            Object.Instantiate(Resources.Load("LuaManager"));
        }

        if (LuaClient.Instance == null)
        {
            LuaManager.instance.Init();
        }

        DontDestroyOnLoad(gameObject);
        Debug.logger.logEnabled = isLog;
        // -1 equals SleepTimeout.NeverSleep, so the screen stays on.
        Screen.sleepTimeout = -1;
    }

    void Start()
    {
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {

        }
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    void quitGame(object o)
    {
        Application.Quit();
    }

    //页面lock
    public static void ShowLockScreen()
    {
        // Created once on first use under the first UIRoot found and kept in a static field, so
        // later calls only reactivate it.
        if (null == lockPanel)
        {
            lockPanel = Instantiate(Resources.Load("UIWidget/LockPanel")) as GameObject;
            lockPanel.GetComponent<UIPanel>().depth = lockLayer;
            lockPanel.transform.parent = Object.FindObjectOfType<UIRoot>().transform;
            lockPanel.transform.localScale = Vector2.one;
        }
        lockPanel.SetActive(true);
    }

    public static void HideLockScreen()
    {
        if (null != lockPanel)
        {
            if (lockPanel.activeSelf)
            {
                lockPanel.SetActive(false);
            }
        }
    }


    public void OnApplicationFocus(bool focus)
    {
        if (focus)
        {
            MessageCenter.GetInstance().PostEvent(EventNameDefine.GetFocusEvent, null);
        }
        else
        {
            MessageCenter.GetInstance().PostEvent(EventNameDefine.LostFocusEvent, null);
        }
    }
}
