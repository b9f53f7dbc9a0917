/*
 * Moves card GameObjects along DOTween local-space paths. Each method reads the object's current
 * localPosition, builds a path ending at targetPos and plays it with linear segments over timer
 * seconds. SetUpdate(true) makes the tween run independently of Time.timeScale, and an optional
 * callback fires on completion. The weizhi seat value chooses the direction of the detour: the
 * draw path leaves and returns through two offset corners, the play path bends through one offset
 * midpoint, and MoveNormal goes straight. An _ease of 0 selects OutCubic; any other integer is
 * cast directly to DOTween's Ease enum.
 */
using UnityEngine;
using DG.Tweening;
public class TweenMoveManager:MonoBehaviour
{
    private static TweenMoveManager _instance;
    public static TweenMoveManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new TweenMoveManager();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
    /// <summary>
    /// Awake overwrites the static with the component attached in the scene, so Instance refers to
    /// that object once Awake has run.
    /// </summary>
    public void Awake()
    {
        Instance = this;
    }
    /// <summary>
    /// 摸牌动画,S型移动
    /// </summary>
    /// <param name="weizhi">玩家相对位置，0玩家自己，1、2、3上下左的玩家</param>
    /// <param name="go"></param>
    /// <param name="targetPos"></param>
    /// <param name="cb"></param>
    /// <param name="timer">动画时间</param>
    /// <param name="_ease">路线形状</param>
    /// <param name="mopaiHight">移动的高度，也是玩家摸牌的高度</param>
    public void MoPaiTweenByWeizhi(int weizhi, GameObject go, Vector3 targetPos, TweenCallback cb = null, float timer = 0.5f, int _ease = 0, int mopaiHight = 80)
    {
        Ease ease = Ease.Unset;
        // Any nonzero value is used as a raw Ease enum integer, so callers pass enum values rather
        // than names.
        ease = _ease == 0 ? Ease.OutCubic : (Ease)_ease;
        Vector3 originalPos = go.transform.localPosition;
        Vector3 midpoint = new Vector3((originalPos.x + targetPos.x) / 2, (originalPos.y + targetPos.y) / 2, 0);
        // This straight two-point path is kept when weizhi is outside 0 to 3.
        Vector3[] path = { originalPos,targetPos };
        // For seat 0 the card rises by twice mopaiHight, slides across at that height, then drops;
        // from (0,0) to (300,0) with the default 80 the path is (0,0), (0,160), (300,160),
        // (300,0).
        if (weizhi == 0)
        {
            //摸牌从自己手上摸出来，拔然后刷到弃牌处
            path = new Vector3[] { originalPos,originalPos+new Vector3(0, mopaiHight * 2,0), targetPos + new Vector3(0, mopaiHight * 2,0), targetPos };
        }
        else if (weizhi == 1)
        {
            // Seats 1, 2 and 3 offset both corner points by a single mopaiHight along -x, -y and
            // +x respectively.
            path = new Vector3[] { originalPos, originalPos + new Vector3(-mopaiHight, 0, 0), targetPos + new Vector3(-mopaiHight, 0, 0), targetPos };
        }
        else if (weizhi == 2)
        {
            path = new Vector3[] { originalPos, originalPos + new Vector3(0, -mopaiHight, 0), targetPos + new Vector3(0, -mopaiHight, 0), targetPos };
        }
        else if (weizhi == 3)
        {
            path = new Vector3[] { originalPos, originalPos + new Vector3(mopaiHight, 0, 0), targetPos + new Vector3(mopaiHight, 0, 0), targetPos };
        }
        if (cb != null)
        {
            // PathType.Linear joins the points with straight segments, and the ease is applied
            // across the whole path duration rather than per segment.
            go.transform.DOLocalPath(path, timer, PathType.Linear, PathMode.Full3D).SetUpdate(true).SetEase(ease).OnComplete(cb);
        }
        else
        {
            go.transform.DOLocalPath(path, timer, PathType.Linear, PathMode.Full3D).SetUpdate(true).SetEase(ease);
        }
    }
    /// <summary>
    /// 打牌动画,顶部向上凸出，
    /// </summary>
    /// <param name="weizhi">玩家相对位置，0玩家自己，1、2、3上下左的玩家</param>
    /// <param name="go"></param>
    /// <param name="targetPos"></param>
    /// <param name="cb"></param>
    /// <param name="timer">动画时间</param>
    /// <param name="_ease">路线形状</param>
    /// <param name="mopaiHight">移动的高度，也是玩家摸牌的高度</param>
    public void DaPaiTweenByWeizhi(int weizhi, GameObject go, Vector3 targetPos, TweenCallback cb = null, float timer = 0.5f, int _ease = 0, int mopaiHight = 20)
    {
        Ease ease = Ease.Unset;
        ease = _ease == 0 ? Ease.OutCubic : (Ease)_ease;
        Vector3 originalPos = go.transform.localPosition;
        // The midpoint averages x and y but sets z to 0, so the apex point lies at z 0 even when
        // the endpoints do not.
        Vector3 midpoint = new Vector3((originalPos.x + targetPos.x) / 2, (originalPos.y + targetPos.y) / 2, 0);
        Vector3[] path = { originalPos,targetPos };
        if (weizhi == 0)
        {
            // Example: from (0,0) to (200,0) with the default 20, the apex is (100,40); seat 0
            // doubles the offset while seats 1 to 3 use mopaiHight once.
            path = new Vector3[] { originalPos,midpoint + new Vector3(0, mopaiHight * 2,0),targetPos };
        }
        else if (weizhi == 1)
        {
            path = new Vector3[] { originalPos, midpoint + new Vector3(-mopaiHight, 0, 0), targetPos };
        }
        else if (weizhi == 2)
        {
            path = new Vector3[] { originalPos, midpoint + new Vector3(0, -mopaiHight, 0), targetPos };
        }
        else if (weizhi == 3)
        {
            path = new Vector3[] { originalPos, midpoint + new Vector3(mopaiHight, 0, 0), targetPos };
        }
        // The callback is attached only when supplied; the tween plays either way.
        if (cb != null)
        {
            go.transform.DOLocalPath(path, timer, PathType.Linear, PathMode.Full3D).SetUpdate(true).SetEase(ease).OnComplete(cb);
        }
        else
        {
            go.transform.DOLocalPath(path, timer, PathType.Linear, PathMode.Full3D).SetUpdate(true).SetEase(ease);
        }
    }
    /// <summary>
    /// A straight two-point move with the same ease rule and timescale-independent update as the
    /// seat-based methods.
    /// </summary>
    public void MoveNormal(GameObject go, Vector3 targetPos, TweenCallback cb = null, float timer = 0.5f, int _ease = 0)
    {
        Ease ease = Ease.Unset;
        ease = _ease == 0 ? Ease.OutCubic : (Ease)_ease;
        Vector3 originalPos = go.transform.localPosition;
        var path = new Vector3[] { originalPos, targetPos };
        if (cb != null)
        {
            go.transform.DOLocalPath(path, timer, PathType.Linear, PathMode.Full3D).SetUpdate(true).SetEase(ease).OnComplete(cb);
        }
        else
        {
            go.transform.DOLocalPath(path, timer, PathType.Linear, PathMode.Full3D).SetUpdate(true).SetEase(ease);
        }
    }
}
