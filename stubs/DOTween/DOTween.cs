// Stand-in for DOTween (DG.Tweening): tweens moved each frame in game time by a hidden behaviour, as DOTween drives itself.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only two eases exist in this stub, while DOTween's Ease has many, Linear among them.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        OutBounce,
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent driver;

        static DOTween()
        {
            Engine.Resetting += () =>
            {
                tweens.Clear();
                driver = null;
            };
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = 0;
            return Add(new Tweener(duration, () => from = getter(), p => setter(from + (endValue - from) * p)), null);
        }

        internal static Tweener Add(Tweener t, UnityEngine.Object target)
        {
            if (driver == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                driver = go.AddComponent<DOTweenComponent>();
            }
            t.target = target;
            tweens.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            tweens.Remove(t);
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                try
                {
                    t.Step(deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.Kill();
                }
            }
        }
    }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal Ease ease = Ease.OutQuad;
        internal float duration;
        internal Action begin;
        internal Action<float> apply;
        float elapsed;
        bool started;
        bool killed;

        internal void Step(float deltaTime)
        {
            // A tween whose target was destroyed is dropped, as DOTween's safe mode does.
            if (killed || (!ReferenceEquals(target, null) && target == null))
            {
                Kill();
                return;
            }
            if (!started)
            {
                started = true;
                begin();
            }
            elapsed += deltaTime;
            float t = duration <= 0 ? 1 : Mathf.Min(elapsed / duration, 1);
            apply(Evaluate(ease, t));
            onUpdate?.Invoke();
            if (t >= 1 && !killed)
            {
                Kill();
                onComplete?.Invoke();
            }
        }

        // A killed tween stops where it is.
        public void Kill()
        {
            // This Kill takes no complete flag, unlike DOTween's Kill(bool complete = false), so a
            // tween cannot be jumped to its end value and completed when killed.
            killed = true;
            DOTween.Remove(this);
        }

        static float Evaluate(Ease ease, float t)
        {
            if (ease == Ease.OutBounce)
            {
                if (t < 1 / 2.75f) return 7.5625f * t * t;
                if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                t -= 2.625f / 2.75f;
                return 7.5625f * t * t + 0.984375f;
            }
            return -t * (t - 2);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(float duration, Action begin, Action<float> apply)
        {
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            Vector3 to = new Vector3(endValue, endValue, endValue);
            return DOTween.Add(new Tweener(duration, () => from = target.localScale, p => target.localScale = from + (to - from) * p), target);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Add(new Tweener(duration, () => from = target.anchoredPosition.x, p =>
            {
                Vector2 pos = target.anchoredPosition;
                pos.x = from + (endValue - from) * p;
                target.anchoredPosition = pos;
            }), target);
        }

        public static Tweener DOFade(this UnityEngine.UI.Image target, float endValue, float duration)
        {
            float from = 0;
            return DOTween.Add(new Tweener(duration, () => from = target.color.a, p =>
            {
                Color c = target.color;
                c.a = from + (endValue - from) * p;
                target.color = c;
            }), target);
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Update(Time.deltaTime);
        }
    }
}
