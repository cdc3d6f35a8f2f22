// Small working replacement for DOTween (DG.Tweening): tweens of position, scale, rotation, material
// colours and any Color value, with eases, loops (Restart, Yoyo, -1 forever), OnComplete, reusable
// TweenParams, and kill/pause/play by target. Tweens advance on the frame loop in scaled time, so
// they stop while Time.timeScale is 0; a tween whose target is destroyed is dropped quietly.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only a few of DOTween's eases exist here; Unset and any value outside the switch below run
    /// as OutQuad, which is also DOTween's default ease.
    /// </summary>
    public enum Ease { Unset = 0, Linear = 1, InQuad = 5, OutQuad = 6, OutExpo = 18 }
    /// <summary>
    /// DOTween also has LoopType.Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType { Restart = 0, Yoyo = 1 }
    /// <summary>
    /// DOTween also offers FastBeyond360 and the axis-add rotate modes; here Fast is the only mode.
    /// </summary>
    public enum RotateMode { Fast = 0 }

    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal TweenCallback onComplete;
        internal bool started, paused, killed;
        internal Action begin;
        internal Action<float> apply;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        bool Backward { get { return loopType == LoopType.Yoyo && completedLoops % 2 == 1; } }
        void Apply(float t) { apply(Evaluate(ease, Backward ? 1f - t : t)); }

        internal void Step(float dt)
        {
            if (!started) { started = true; begin(); }
            elapsed += dt;
            while (elapsed >= duration)
            {
                Apply(1f);
                completedLoops++;
                elapsed = duration <= 0f ? 0f : elapsed - duration;
                if (loops >= 0 && completedLoops >= Math.Max(1, loops)) { Complete(); return; }
                if (duration <= 0f) return;
            }
            Apply(elapsed / duration);
        }

        internal void Complete()
        {
            killed = true;
            if (onComplete != null) { TweenCallback c = onComplete; onComplete = null; c(); }
        }
    }

    public sealed class Tweener : Tween { }

    public class TweenParams
    {
        internal Ease? ease;
        internal int? loops;
        internal LoopType loopType = LoopType.Restart;
        /// <summary>
        /// overshootOrAmplitude and period are ignored here, while DOTween uses them for its back
        /// and elastic eases, which this stub does not have.
        /// </summary>
        public TweenParams SetEase(Ease ease, float? overshootOrAmplitude = null, float? period = null) { this.ease = ease; return this; }
        public TweenParams SetLoops(int loops, LoopType? loopType = null) { this.loops = loops; if (loopType.HasValue) this.loopType = loopType.Value; return this; }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();

        internal static Tweener Create(object target, float duration, Action begin, Action<float> apply)
        {
            Tweener t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            s_tweens.Add(t);
            return t;
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color from = default(Color);
            return Create(null, duration, () => from = getter(), e => setter(Color.Lerp(from, endValue, e)));
        }

        internal static void Step(float dt)
        {
            if (dt <= 0f) return;
            foreach (Tween t in s_tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.killed = true; continue; }
                if (t.paused) continue;
                try { t.Step(dt); }
                catch (Exception e) { t.killed = true; Debug.LogException(e); }
            }
            s_tweens.RemoveAll(t => t.killed);
        }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            int n = 0;
            foreach (Tween t in s_tweens.ToArray())
                if (!t.killed && ReferenceEquals(t.target, target)) { action(t); n++; }
            return n;
        }

        internal static void ResetState() { s_tweens.Clear(); }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
        {
            if (tweenParams.ease.HasValue) t.ease = tweenParams.ease.Value;
            if (tweenParams.loops.HasValue) { t.loops = tweenParams.loops.Value; t.loopType = tweenParams.loopType; }
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            Vector3 from = Vector3.zero;
            // snapping is ignored here and in DOMoveY, while DOTween rounds the tweened values to
            // whole numbers when it is true.
            return DOTween.Create(target, duration, () => from = target.position, e => target.position = from + (endValue - from) * e);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = 0f;
            return DOTween.Create(target, duration, () => from = target.position.y, e =>
            {
                Vector3 p = target.position; p.y = from + (endValue - from) * e; target.position = p;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return DOTween.Create(target, duration, () => from = target.localScale, e => target.localScale = from + (endValue - from) * e);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            Quaternion from = Quaternion.identity, to = Quaternion.Euler(endValue);
            return DOTween.Create(target, duration, () => from = target.rotation, e => target.rotation = Quaternion.Slerp(from, to, e));
        }

        /// <summary>Shakes the scale around its start and ends back on it.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 from = Vector3.zero;
            // elasticity is ignored here, while DOTween uses it to set how far the shake swings
            // back past the start; vibrato only sets the count of sine half-waves, which fade out
            // linearly to zero at the end.
            Tweener t = DOTween.Create(target, duration, () => from = target.localScale,
                e => target.localScale = e >= 1f ? from : from + punch * ((float)Math.Sin(e * Math.PI * vibrato) * (1f - e)));
            t.ease = Ease.Linear;
            return t;
        }

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return target.DOColor(endValue, "_Color", duration);
        }

        public static Tweener DOColor(this Material target, Color endValue, string property, float duration)
        {
            Color from = default(Color);
            return DOTween.Create(target, duration, () => from = target.GetColor(property), e => target.SetColor(property, Color.Lerp(from, endValue, e)));
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.ForTarget(target, t => { if (complete) { t.apply(1f); t.Complete(); } else t.killed = true; });
        }
        public static int DOPause(this Component target) { return DOTween.ForTarget(target, t => t.paused = true); }
        public static int DOPlay(this Component target) { return DOTween.ForTarget(target, t => t.paused = false); }
    }
}
