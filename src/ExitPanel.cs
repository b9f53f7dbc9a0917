/*
 * Creates a single exit dialog on first use under the first UIRoot found. Its button handlers are
 * wired only at creation, and later calls just show or hide it.
 */
using UnityEngine;

/// <summary>
/// 退出对话框：Resources/UIWidget/ExitPanel 放在 UIRoot 下，confirm 退出游戏，cancel 关闭
/// </summary>
public class ExitPanel : MonoBehaviour
{
    private static ExitPanel instance;

    public static ExitPanel GetInstance()
    {
        if (instance == null)
        {
            GameObject go = ResouceHelper.AddChild(FindObjectOfType<UIRoot>().gameObject, Resources.Load("UIWidget/ExitPanel") as GameObject);
            instance = go.GetComponent<ExitPanel>();
            // Confirm uses an ExitListener when one exists in the scene and otherwise falls back
            // to UIManager.ShowExit.
            UIEventListener.Get(go.transform.Find("confirm").gameObject).onClick = instance.OnConfirm;
            UIEventListener.Get(go.transform.Find("cancel").gameObject).onClick = delegate (GameObject o) { instance.Hide(); };
        }
        return instance;
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnConfirm(GameObject go)
    {
        ExitListener listener = FindObjectOfType<ExitListener>();
        if (listener != null)
        {
            listener.ShowExit();
        }
        else
        {
            FindObjectOfType<UIManager>().ShowExit();
        }
    }
}
