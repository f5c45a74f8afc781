// Stands in for DOTween (DG.Tweening): path and scale tweens on a Transform, run each frame by a "[DOTween]" object as the plugin does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear, InExpo, OutExpo, InOutExpo }

    public enum PathType { Linear, CatmullRom }

    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public delegate void TweenCallback();

    public class Tween
    {
        internal float duration;
        internal float elapsed;
        /// <summary>
        /// Tweens default to linear easing in this stub, unlike DOTween, whose default ease is
        /// OutQuad unless its settings change it.
        /// </summary>
        internal Ease ease = Ease.Linear;
        internal Action<float> apply;      // given the eased progress 0..1
        internal Transform target;
        internal TweenCallback onComplete;

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t;
                    return t < 0.5f ? Mathf.Pow(2f, 20f * t - 10f) / 2f : (2f - Mathf.Pow(2f, -20f * t + 10f)) / 2f;
                default: return t;
            }
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>Moves along the waypoints (straight segments) from the current position.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathType, pathMode and resolution are ignored in this stub, so a CatmullRom path
            // still moves in straight lines, and each segment gets an equal share of the duration.
            // DOTween curves CatmullRom paths and spreads the time by path length, which keeps the
            // speed even across long and short segments.
            List<Vector3> points = new List<Vector3> { target.position };
            points.AddRange(path);
            Tweener t = new Tweener { duration = duration, target = target };
            t.apply = p =>
            {
                float f = p * (points.Count - 1);
                int i = Mathf.Min(Mathf.FloorToInt(f), points.Count - 2);
                target.position = Vector3.LerpUnclamped(points[i], points[i + 1], f - i);
            };
            return DOTweenComponent.Add(t);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale;
            Vector3 to = new Vector3(endValue, endValue, endValue);
            Tweener t = new Tweener { duration = duration, target = target };
            t.apply = p => target.localScale = Vector3.LerpUnclamped(from, to, p);
            return DOTweenComponent.Add(t);
        }
    }

    /// <summary>The plugin's updater: a persistent "[DOTween]" object that advances every tween each frame.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener Add(Tweener t)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            instance.tweens.Add(t);
            return t;
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.target == null) { tweens.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                float p = t.duration <= 0f ? 1f : Mathf.Clamp01(t.elapsed / t.duration);
                t.apply(t.Eased(p));
                if (p < 1f) continue;
                tweens.Remove(t);
                t.onComplete?.Invoke();
            }
        }
    }
}
