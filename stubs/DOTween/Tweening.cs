// Replacement for DOTween (DG.Tweening), which NuGet does not serve: tweens that run on the
// engine stand-in's frame loop. Only the members that the scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, InSine, OutBack }
    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();

        static Tween()
        {
            Engine.FrameHooks.Add(() => { foreach (var t in running.ToList()) t.Advance(Time.deltaTime); });
            Engine.ResetHooks.Add(running.Clear);
        }

        internal UnityEngine.Object target;
        internal float duration, delay, elapsed, from, to;
        internal Func<float> get;
        internal Action<float> set;
        internal Ease ease = (Ease)(-1);
        internal int loops = 1;
        internal LoopType loopType;
        bool begun;
        public TweenCallback onComplete;

        internal Tween Start()
        {
            running.Add(this);
            return this;
        }

        public void Kill() => running.Remove(this);

        void Advance(float dt)
        {
            if (!target) { Kill(); return; }
            elapsed += dt;
            if (elapsed < delay) return;
            if (!begun) { begun = true; from = get(); }
            float time = elapsed - delay, total = duration * loops;
            bool done = time >= total;
            if (done) time = total;
            int loop = duration <= 0 ? 0 : Math.Min((int)(time / duration), loops - 1);
            float p = duration <= 0 ? 1f : (time - loop * duration) / duration;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1f - p;
            set(from + (to - from) * Eased(p));
            if (!done) return;
            Kill();
            onComplete?.Invoke();
        }

        float Eased(float p)
        {
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InSine: return 1f - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutBack:
                    const float c = 1.70158f;
                    return 1f + (c + 1f) * (float)Math.Pow(p - 1f, 3) + c * (float)Math.Pow(p - 1f, 2);
                default: return 1f - (1f - p) * (1f - p);
            }
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        /// <summary>
        /// A loops count of -1, which DOTween treats as endless, is not special here: the total
        /// time is negative, so the tween jumps to its end value on its first frame after the delay
        /// and completes.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(UnityEngine.Object target, Func<float> get, Action<float> set, float to, float duration) =>
            (Tweener)new Tweener { target = target, get = get, set = set, to = to, duration = duration }.Start();

        public static Tweener DOFade(this Image image, float endValue, float duration) =>
            To(image, () => image.color.a, a => { var c = image.color; c.a = a; image.color = c; }, endValue, duration);

        public static Tweener DOFade(this CanvasGroup group, float endValue, float duration) =>
            To(group, () => group.alpha, a => group.alpha = a, endValue, duration);

        /// <summary>
        /// Every axis starts from the current x scale, whereas DOTween moves each axis from its own
        /// current value.
        /// </summary>
        public static Tweener DOScale(this Transform transform, float endValue, float duration) =>
            To(transform, () => transform.localScale.x, s => transform.localScale = new Vector3(s, s, s), endValue, duration);

        public static Tweener DOLocalMoveY(this Transform transform, float endValue, float duration) =>
            To(transform, () => transform.localPosition.y, y => { var p = transform.localPosition; p.y = y; transform.localPosition = p; }, endValue, duration);
    }
}
