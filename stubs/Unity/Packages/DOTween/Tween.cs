// Stand-in for DOTween's core (DG.Tweening): tweens that move a value from start to end as StandIn frames run.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    using DG.Tweening.Core;

    public delegate void TweenCallback();

    /// <summary>The eases the game picks; a tween without SetEase uses OutQuad, as DOTween does.</summary>
    public enum Ease { Linear, OutQuad, InBack, OutBack, OutExpo }

    public enum UpdateType { Normal }

    /// <summary>A running tween. It captures its start value when its delay is over, then moves towards the end
    /// on each frame; it is dropped when it completes, is killed, its target is destroyed, or StandIn.Reset runs.</summary>
    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed;
        internal bool independentUpdate;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete, onUpdate;
        internal bool active = true, started, complete;

        internal abstract void Startup();
        internal abstract void Apply(float t);

        /// <summary>Stops the tween; with complete, jumps to the end value and fires OnComplete first.</summary>
        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete && !this.complete)
            {
                if (!started) { started = true; Startup(); }
                Apply(1f);
                this.complete = true;
                active = false;
                onComplete?.Invoke();
            }
            active = false;
        }

        /// <summary>Yield it in a coroutine to wait until the tween completes or is killed.</summary>
        public CustomYieldInstruction WaitForCompletion() => new WaitForTween(this);

        sealed class WaitForTween : CustomYieldInstruction
        {
            readonly Tween tween;
            public WaitForTween(Tween tween) { this.tween = tween; }
            public override bool keepWaiting => tween.active && !tween.complete && TweenRunner.IsCurrent(tween);
        }

        internal void Update()
        {
            if (!active) return;
            if (target is UnityEngine.Object o && o == null) { active = false; return; }
            elapsed += independentUpdate ? Time.unscaledDeltaTime : Time.deltaTime;
            if (elapsed < delay) return;
            if (!started) { started = true; Startup(); }
            float p = duration <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / duration);
            Apply(Evaluate(ease, p));
            onUpdate?.Invoke();
            if (p >= 1f)
            {
                complete = true;
                active = false;
                onComplete?.Invoke();
            }
        }

        static float Evaluate(Ease ease, float p)
        {
            const float c1 = 1.70158f, c3 = c1 + 1f;
            if (p >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InBack: return c3 * p * p * p - c1 * p * p;
                case Ease.OutBack: { float q = p - 1f; return 1f + c3 * q * q * q + c1 * q * q; }
                case Ease.OutExpo: return 1f - (float)Math.Pow(2, -10 * p);
                default: return -p * (p - 2f);
            }
        }
    }

    /// <summary>A tween of one value, built from a start-value capture and an apply step.</summary>
    public class Tweener : Tween
    {
        readonly Action startup;
        readonly Action<float> apply;

        internal Tweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            TweenRunner.Add(this);
        }

        internal override void Startup() => startup?.Invoke();
        internal override void Apply(float t) => apply?.Invoke(t);

        /// <summary>A tween from getter's value (read when the tween starts) to end, through lerp.</summary>
        internal static Tweener Make<T>(object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default;
            return new Tweener(target, duration, () => start = getter(), t => setter(lerp(start, end, t)));
        }

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        internal static Color Lerp(Color a, Color b, float t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
    }

    /// <summary>Holds the live tweens and runs them from StandIn.onFrame; a StandIn.Reset drops them all.</summary>
    static class TweenRunner
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static int seenGeneration;

        static void Sync()
        {
            if (seenGeneration == StandIn.generation) return;
            seenGeneration = StandIn.generation;
            foreach (var t in tweens) t.active = false;
            tweens.Clear();
        }

        internal static bool IsCurrent(Tween t) { Sync(); return t.active; }

        internal static void Add(Tween t)
        {
            Sync();
            StandIn.onFrame -= Tick;
            StandIn.onFrame += Tick;
            tweens.Add(t);
        }

        internal static List<Tween> Live() { Sync(); return new List<Tween>(tweens); }

        static void Tick()
        {
            Sync();
            foreach (var t in tweens.ToArray())
            {
                try { t.Update(); }
                catch (Exception e) { t.active = false; StandIn.Report(e); }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => Tweener.Make(null, () => getter(), x => setter(x), endValue, duration, Tweener.Lerp);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
            => Tweener.Make(null, () => getter(), x => setter(x), endValue, duration, (a, b, t) => (int)Math.Round(a + (b - a) * (double)t));

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
            => Tweener.Make(null, () => getter(), x => setter(x), endValue, duration, Tweener.Lerp);

        /// <summary>Kills the tweens whose target is target (a Transform, Image, CanvasGroup...); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in TweenRunner.Live())
                if (t.active && t.target != null && Equals(t.target, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls callback after delay seconds; by default the delay runs on unscaled time, as DOTween's does.</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = new Tweener(null, delay, null, null) { ease = Ease.Linear, independentUpdate = ignoreTimeScale };
            t.onComplete = callback;
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate = false) where T : Tween { t.independentUpdate = isIndependentUpdate; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
    }
}
