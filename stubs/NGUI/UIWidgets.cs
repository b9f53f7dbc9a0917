// Stands in for NGUI's root, panel, widgets and event camera: they keep the numbers and names
// the game sets; nothing is drawn.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained }
    public Scaling scalingStyle = Scaling.Flexible;
    public int manualHeight = 720, minimumHeight = 320, maximumHeight = 1536;

    // Height of the UI in virtual pixels: Flexible follows the screen within the limits,
    // Constrained keeps manualHeight.
    public int activeHeight
    {
        get { return scalingStyle == Scaling.Constrained ? manualHeight : Mathf.Clamp(Screen.height, minimumHeight, maximumHeight); }
    }
}

public class UIPanel : MonoBehaviour
{
    public int depth;
}

public class UIScrollView : MonoBehaviour
{
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
}

public class UIWidget : MonoBehaviour
{
    public int depth;
    public Color color = Color.white;
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

// No camera here: the host sends NGUI's events with SendMessage and sets the object under the pointer.
public class UICamera : MonoBehaviour
{
    public static GameObject hoveredObject;
}
