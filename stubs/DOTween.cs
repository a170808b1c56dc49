// Stand-in for the DOTween plug-in (DG.Tweening): the tweens the game calls, run by the engine
// stand-in's clock; each reaches its end value and calls OnComplete once its duration has passed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutBack }

    public delegate void TweenCallback();

    public class Tween
    {
        internal Component target;
        internal float duration, elapsed;
        internal Action<float> apply;
        internal Ease ease;
        internal bool complete, shake;
        internal TweenCallback onComplete;
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        internal static Tweener To(Component target, float duration, Action<float> apply, bool shake = false)
        {
            var t = new Tweener { target = target, duration = duration, apply = apply, shake = shake };
            if (duration <= 0) Finish(t);
            else tweens.Add(t);
            return t;
        }

        /// <summary>Advances every tween by the scaled frame time; a destroyed target kills its tweens.</summary>
        internal static void Update(float deltaTime)
        {
            foreach (var t in tweens.ToList())
            {
                if (t.target.gameObject.destroyed)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += deltaTime;
                if (t.elapsed < t.duration) t.apply(t.shake ? t.elapsed / t.duration : Eased(t.ease, t.elapsed / t.duration));
                else
                {
                    tweens.Remove(t);
                    Finish(t);
                }
            }
        }

        static void Finish(Tween t)
        {
            t.apply(1);
            t.complete = true;
            t.onComplete?.Invoke();
        }

        static float Eased(Ease ease, float p) => ease == Ease.OutBack
            ? 1 + 2.70158f * MathF.Pow(p - 1, 3) + 1.70158f * MathF.Pow(p - 1, 2)
            : 1 - (1 - p) * (1 - p);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>On a tween already complete (a zero duration) the callback runs at once.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t.complete) action();
            else t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float p) => a + (b - a) * p;

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 from = target.localScale;
            return DOTween.To(target, duration, p => target.localScale = new Vector3(Lerp(from.x, endValue, p), Lerp(from.y, endValue, p), Lerp(from.z, endValue, p)));
        }

        /// <summary>Swings the scale vibrato times, fading out, and ends where it began.</summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 from = target.localScale;
            return DOTween.To(target, duration, p =>
            {
                // The randomness argument is ignored. The swing is a plain sine, the same on every
                // run, whereas DOTween shakes in random directions.
                float d = p >= 1 ? 0 : strength * (fadeOut ? 1 - p : 1) * MathF.Sin(p * vibrato * MathF.PI);
                target.localScale = new Vector3(from.x + d, from.y + d, from.z + d);
            }, true);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 from = target.anchoredPosition;
            return DOTween.To(target, duration, p => target.anchoredPosition = new Vector2(Lerp(from.x, endValue.x, p), Lerp(from.y, endValue.y, p)));
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            target.DOAnchorPos(new Vector2(endValue, target.anchoredPosition.y), duration);

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            target.DOAnchorPos(new Vector2(target.anchoredPosition.x, endValue), duration);

        public static Tweener DOFade(this Image target, float endValue, float duration) => Fade(target, endValue, duration);

        public static Tweener DOFade(this Text target, float endValue, float duration) => Fade(target, endValue, duration);

        static Tweener Fade(Graphic target, float endValue, float duration)
        {
            float from = target.color.a;
            return DOTween.To(target, duration, p => target.color = target.color with { a = Lerp(from, endValue, p) });
        }
    }
}
