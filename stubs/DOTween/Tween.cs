// Replaces the DOTween tween library: a small tween engine written from the calls in the game's
// scripts. Tweens advance once a frame from the engine stand-in's loop, start from where their
// target stands once their delay is over, and drop out when their target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>Unset is the default, an out-quad curve.</summary>
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic }

    public enum RotateMode { Fast, FastBeyond360 }

    public class Tween
    {
        internal object target;
        internal object id;
        internal float duration, delay, elapsed;
        internal int loops = 1, loopsDone;
        internal Ease ease;
        internal bool unscaled, started, paused, killed;
        internal Func<Action<float>> begin;
        Action<float> apply;
        TweenCallback onStart, onComplete;

        public Tween SetEase(Ease e) { ease = e; return this; }
        public Tween SetDelay(float seconds) { delay = seconds; return this; }
        /// <summary>-1 repeats without end.</summary>
        public Tween SetLoops(int count) { loops = count; return this; }
        public Tween SetId(object tweenId) { id = tweenId; return this; }
        /// <summary>True runs on unscaled time, so it moves while timeScale is 0.</summary>
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween OnStart(TweenCallback action) { onStart = action; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal static float Evaluate(Ease e, float t)
        {
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - 4 * (1 - t) * (1 - t) * (1 - t);
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        /// <summary>Advances by the frame's time; returns false once the tween is over.</summary>
        internal bool Advance(float dt)
        {
            if (killed) return false;
            if (target is UnityEngine.Object o && !o) return false;
            if (paused) return true;
            if (!started)
            {
                delay -= dt;
                if (delay > 0) return true;
                dt = -delay;
                started = true;
                apply = begin();
                onStart?.Invoke();
                if (killed) return false;
            }
            elapsed += dt;
            while (duration <= 0 || elapsed >= duration)
            {
                apply(Evaluate(ease, 1f));
                loopsDone++;
                if (loops >= 0 && loopsDone >= loops)
                {
                    killed = true;
                    onComplete?.Invoke();
                    return false;
                }
                if (duration <= 0) return true;
                elapsed -= duration;
            }
            apply(Evaluate(ease, elapsed / duration));
            return true;
        }
    }

    public class Tweener : Tween { }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static bool hooked;

        internal static Tweener Add(object target, float duration, Func<Action<float>> begin)
        {
            if (!hooked) { hooked = true; Engine.AfterUpdate += Update; }
            var t = new Tweener { target = target, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)) tweens.Remove(t);
        }

        internal static void ForTarget(object target, Action<Tween> action)
        {
            foreach (Tween t in tweens.ToArray())
                if (ReferenceEquals(t.target, target) && !t.killed) action(t);
        }

        /// <summary>Kills every tween with this id, without its callbacks.</summary>
        public static int Kill(object id)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
                if (Equals(t.id, id) && !t.killed) { t.killed = true; n++; }
            return n;
        }

        /// <summary>Tweens a float read and written through the given calls.</summary>
        internal static Tweener Float(object target, float duration, Func<float> get, Action<float> set, float end)
        {
            return Add(target, duration, () =>
            {
                float from = get();
                return e => set(from + (end - from) * e);
            });
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Float(null, duration, () => getter(), x => setter(x), endValue);
        }
    }
}
