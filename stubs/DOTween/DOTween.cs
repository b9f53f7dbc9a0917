// Stand-in for DOTween (DG.Tweening): only DOLocalPath with SetUpdate/SetEase/OnComplete, as
// TweenMoveManager uses it. Tweens advance each frame from a hidden runner object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    /// <summary>
    /// Only DOTween's eases up to InOutCirc, in DOTween's order; the Elastic, Back, Bounce and
    /// Flash families are absent.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo, InCirc, OutCirc, InOutCirc
    }

    public class Tween
    {
        internal Transform target;
        internal Vector3[] points;
        internal float duration, elapsed;
        internal bool unscaled;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;

        public Tween SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        public Tween SetEase(Ease e)
        {
            ease = e;
            return this;
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Moves along the path at constant speed over its length; the eased time picks the point.
        internal bool Step()
        {
            if (target == null)
            {
                return true;
            }
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            target.localPosition = PointAt(Evaluate(ease, t));
            if (t < 1)
            {
                return false;
            }
            if (onComplete != null)
            {
                onComplete();
            }
            return true;
        }

        Vector3 PointAt(float p)
        {
            float total = 0;
            for (int i = 1; i < points.Length; i++)
            {
                total += Vector3.Distance(points[i - 1], points[i]);
            }
            float want = p * total;
            for (int i = 1; i < points.Length; i++)
            {
                float len = Vector3.Distance(points[i - 1], points[i]);
                if (want <= len && len > 0)
                {
                    return Vector3.Lerp(points[i - 1], points[i], want / len);
                }
                want -= len;
            }
            return points[points.Length - 1];
        }

        internal static float Evaluate(Ease e, float t)
        {
            if (e <= Ease.Linear || e > Ease.InOutCirc)
            {
                return t;
            }
            int family = ((int)e - 2) / 3, mode = ((int)e - 2) % 3;
            Func<float, float> easeIn = x => Mathf.Pow(x, family + 1);
            if (family == 0)
            {
                easeIn = x => 1 - Mathf.Cos(x * Mathf.PI / 2);
            }
            else if (family == 5)
            {
                easeIn = x => x == 0 ? 0 : Mathf.Pow(2, 10 * (x - 1));
            }
            else if (family == 6)
            {
                easeIn = x => 1 - Mathf.Sqrt(1 - x * x);
            }
            if (mode == 0)
            {
                return easeIn(t);
            }
            if (mode == 1)
            {
                return 1 - easeIn(1 - t);
            }
            return t < 0.5f ? easeIn(2 * t) / 2 : 1 - easeIn(2 - 2 * t) / 2;
        }
    }

    public class DOTweenRunner : MonoBehaviour
    {
        static DOTweenRunner runner;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.Step())
                {
                    tweens.Remove(tween);
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// pathType and pathMode are ignored here. A CatmullRom path still runs as straight
        /// segments from the current local position through each point, where DOTween curves it.
        /// </summary>
        public static Tween DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            Vector3[] points = new Vector3[path.Length + 1];
            points[0] = target.localPosition;
            Array.Copy(path, 0, points, 1, path.Length);
            Tween tween = new Tween { target = target, points = points, duration = duration };
            DOTweenRunner.Add(tween);
            return tween;
        }
    }
}
