/*
 * Creates a single dialog on first use from a Resources prefab placed under the first UIRoot
 * found, then reuses it. Show reactivates it and refills its text and button sprite.
 */
using System;
using UnityEngine;

/// <summary>
/// 确认对话框：Resources/UIWidget/ConfirmPanel 放在 UIRoot 下，文本在 text 标签，按钮图片为传入的精灵名
/// </summary>
public class ConfirmPanel : MonoBehaviour
{
    private static ConfirmPanel instance;

    public static ConfirmPanel GetInstance()
    {
        if (instance == null)
        {
            GameObject go = ResouceHelper.AddChild(FindObjectOfType<UIRoot>().gameObject, Resources.Load("UIWidget/ConfirmPanel") as GameObject);
            instance = go.GetComponent<ConfirmPanel>();
        }
        return instance;
    }

    public void Show(string text, string buttonSprite, Action callback)
    {
        gameObject.SetActive(true);
        transform.Find("text").GetComponent<UILabel>().text = text;
        GameObject button = transform.Find("button").gameObject;
        button.GetComponent<UISprite>().spriteName = buttonSprite;
        // Assigning with = replaces the handler, so only the latest Show's callback runs on a
        // click.
        UIEventListener.Get(button).onClick = delegate (GameObject go) { callback(); };
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
