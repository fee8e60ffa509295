// Stand-in for DOTween (DG.Tweening): a small tween engine driven by the engine stand-in's frames.
// Tweeners move one value from its start to an end value; Sequences run tweens and callbacks one
// after another. Safe mode: a tween whose target is destroyed or whose setter throws is killed quietly.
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

    /// <summary>
    /// This stub knows only these eases; DOTween also has circular, exponential, elastic and bounce
    /// eases, among others.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InBack, OutBack
    }

    public abstract class Tween
    {
        public object id;
        public object target;
        public TweenCallback onComplete;
        internal Sequence parent;
        internal float duration, delay, delayLeft, position;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, completedLoops, version;
        internal readonly int createdFrame;
        internal bool active = true, paused, complete, backwards, started, autoKill = true, unscaled;

        internal Tween()
        {
            createdFrame = Time.frameCount;
            DOTween.Add(this);
        }

        internal Tween Root => parent == null ? this : parent.Root;

        // Captures start values (Tweeners) when the tween first starts.
        internal virtual void Startup() { }

        // Shows the tween at time t of one loop; a t below 0 means before its start.
        internal abstract void Render(float t);

        internal virtual void DoKill()
        {
            active = false;
            version++;
        }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { UnityEngine.Debug.LogException(e); }
        }

        // One frame of time: the delay, then forward through the loops, or backwards to position 0.
        internal void Advance(float dt)
        {
            if (!active || paused || complete) return;
            int v = version;
            if (backwards)
            {
                if (!started) { paused = true; return; }
                float p = position - dt;
                while (p <= 0 && completedLoops > 0) { completedLoops--; p += duration; }
                if (p <= 0) { position = 0; paused = true; Render(-1); }
                else { position = p; Render(p); }
                return;
            }
            if (delayLeft > 0)
            {
                delayLeft -= dt;
                if (delayLeft > 0) return;
                dt = -delayLeft;
                delayLeft = 0;
            }
            if (!started)
            {
                started = true;
                Startup();
                if (v != version || !active) return;
            }
            float pos = position + dt;
            while (pos >= duration)
            {
                if (loops >= 0 && completedLoops + 1 >= loops) { Finish(); return; }
                Render(duration);
                if (v != version || !active) return;
                completedLoops++;
                pos -= duration;
                Render(-1);
                if (duration <= 0 || !active) { position = 0; return; }
            }
            position = pos;
            Render(pos);
        }

        // Jumps to the end of the last loop, fires onComplete and kills the tween if autoKill.
        internal void Finish()
        {
            int v = ++version;
            if (!started) { started = true; Startup(); }
            completedLoops = loops > 0 ? loops - 1 : 0;
            position = duration;
            delayLeft = 0;
            backwards = false;
            Render(duration);
            if (v != version || !active) return;
            complete = true;
            Call(onComplete);
            if (v == version && active && complete && autoKill && parent == null) DoKill();
        }

        internal void GoToStart()
        {
            version++;
            position = 0;
            completedLoops = 0;
            complete = false;
            backwards = false;
            if (started) Render(-1);
        }
    }

    public abstract class Tweener : Tween
    {
        internal Tweener() { }
        public abstract Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false);
    }

    // A Tweener of one value type; lerp(start, end, easedTime) gives the value to set.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly Func<T, T, float, T> lerp;
        T start, end;

        internal TweenerCore(object target, DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = Math.Max(0f, duration);
            this.lerp = lerp;
        }

        internal override void Startup()
        {
            try { start = getter(); }
            catch (Exception) { Root.DoKill(); }
        }

        internal override void Render(float t)
        {
            if (!active) return;
            if (target is UnityEngine.Object o && UnityEngine.Object.IsNull(o)) { Root.DoKill(); return; }
            float k = t < 0 ? 0f : t >= duration ? 1f : Eases.Evaluate(ease, t / duration);
            try { setter(lerp(start, end, k)); }
            catch (Exception) { Root.DoKill(); }
        }

        public override Tweener ChangeEndValue(object newEndValue, float newDuration = -1, bool snapStartValue = false)
        {
            if (!active) return this;
            if (newEndValue is T v) end = v;
            else if (typeof(T) == typeof(Vector3) && newEndValue is Vector2 v2) end = (T)(object)(Vector3)v2;
            else if (typeof(T) == typeof(Vector2) && newEndValue is Vector3 v3) end = (T)(object)(Vector2)v3;
            else end = (T)Convert.ChangeType(newEndValue, typeof(T));
            if (newDuration > 0) duration = newDuration;
            if (snapStartValue && started) Startup();
            // Inside a Sequence this stub still changes the end value and only skips the rewind;
            // DOTween's ChangeEndValue has no effect on tweens inside Sequences.
            if (parent == null)
            {
                GoToStart();
                delayLeft = delay;
            }
            return this;
        }
    }

    /// <summary>
    /// This Sequence can only append; DOTween's Sequence also offers Join, Insert and Prepend.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float time;
            public Tween tween;
            public TweenCallback callback;
            public bool done;
        }

        readonly List<Item> items = new List<Item>();
        float lastT = -1;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t)
        {
            if (t == null || !t.active || t.parent != null || t == this) return this;
            t.parent = this;
            t.paused = false;
            DOTween.Remove(t);
            items.Add(new Item { time = duration + t.delay, tween = t });
            duration += t.delay + t.duration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            duration += Math.Max(0f, interval);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new Item { time = duration, callback = callback });
            return this;
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (var it in items) if (it.tween != null) it.tween.DoKill();
        }

        // Forward: starts, moves and completes the nested tweens reached and fires the callbacks
        // passed. Backwards: moves the nested tweens back in reverse order and re-arms callbacks.
        internal override void Render(float t)
        {
            if (!active) return;
            if (t >= 0 && duration > 0 && ease != Ease.Linear && ease != Ease.Unset)
                t = Eases.Evaluate(ease, Math.Min(t / duration, 1f)) * duration;
            int v = version;
            bool forward = t >= lastT;
            lastT = t;
            if (forward)
            {
                for (int i = 0; i < items.Count; i++)
                {
                    var it = items[i];
                    if (t < it.time) break;
                    if (it.done) continue;
                    it.done = true;
                    if (it.callback != null) Call(it.callback);
                    else if (it.tween.active)
                    {
                        var c = it.tween;
                        if (!c.started) { c.started = true; c.Startup(); }
                        float local = t - it.time;
                        if (local >= c.duration)
                        {
                            c.position = c.duration;
                            c.Render(c.duration);
                            c.complete = true;
                            Call(c.onComplete);
                        }
                        else
                        {
                            it.done = false;
                            c.position = local;
                            c.Render(local);
                        }
                    }
                    if (v != version || !active) return;
                }
                return;
            }
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var it = items[i];
                float local = t - it.time;
                if (it.callback != null) { if (local < 0) it.done = false; continue; }
                var c = it.tween;
                if (c.duration > 0 ? local >= c.duration : local >= 0) continue;
                it.done = false;
                c.complete = false;
                if (c.started && c.active)
                {
                    c.position = Math.Max(local, 0f);
                    c.Render(local);
                }
                if (!active) return;
            }
        }
    }

    internal static class Eases
    {
        internal static float Evaluate(Ease ease, float k)
        {
            float f;
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.InSine: return 1f - (float)Math.Cos(k * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(k * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * k) - 1f);
                case Ease.InQuad: return k * k;
                case Ease.InOutQuad: return k < 0.5f ? 2f * k * k : -1f + (4f - 2f * k) * k;
                case Ease.InCubic: return k * k * k;
                case Ease.OutCubic: f = k - 1f; return f * f * f + 1f;
                case Ease.InOutCubic: f = 2f * k - 2f; return k < 0.5f ? 4f * k * k * k : 0.5f * f * f * f + 1f;
                case Ease.InQuart: return k * k * k * k;
                case Ease.OutQuart: f = 1f - k; return 1f - f * f * f * f;
                case Ease.InOutQuart: f = 1f - k; return k < 0.5f ? 8f * k * k * k * k : 1f - 8f * f * f * f * f;
                case Ease.InBack: return k * k * (2.70158f * k - 1.70158f);
                case Ease.OutBack: f = k - 1f; return f * f * (2.70158f * f + 1.70158f) + 1f;
                default: return k * (2f - k); // OutQuad, the default ease
            }
        }
    }

    // Interpolations; each returns the end value exactly at k == 1.
    internal static class Lerps
    {
        internal static readonly Func<float, float, float, float> F = (a, b, k) => k == 1f ? b : a + (b - a) * k;
        internal static readonly Func<int, int, float, int> I = (a, b, k) => k == 1f ? b : (int)Math.Round(a + (b - a) * (double)k);
        internal static readonly Func<Vector2, Vector2, float, Vector2> V2 = (a, b, k) => k == 1f ? b : a + (b - a) * k;
        internal static readonly Func<Vector3, Vector3, float, Vector3> V3 = (a, b, k) => k == 1f ? b : Vector3.LerpUnclamped(a, b, k);
        internal static readonly Func<Color, Color, float, Color> Col = (a, b, k) => k == 1f ? b : Color.LerpUnclamped(a, b, k);
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { EngineLoop.OnAfterUpdate(Update); }

        internal static void Add(Tween t) => tweens.Add(t);
        internal static void Remove(Tween t) => tweens.Remove(t);

        // Each engine frame: advances every top-level tween made before this frame.
        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.parent != null || t.createdFrame == Time.frameCount) continue;
                if (t.target is UnityEngine.Object o && UnityEngine.Object.IsNull(o)) { t.DoKill(); continue; }
                t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => !t.active || t.parent != null);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new TweenerCore<float>(null, getter, setter, endValue, duration, Lerps.F);

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            new TweenerCore<int>(null, getter, setter, endValue, duration, Lerps.I);

        public static Sequence Sequence() => new Sequence();

        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            tweens.Clear();
            int n = 0;
            foreach (var t in all)
            {
                if (!t.active || t.parent != null) continue;
                if (complete) t.Finish();
                if (t.active) t.DoKill();
                n++;
            }
            return n;
        }

        // Runs act on the active top-level tweens with that target (and id), newest first so that
        // rewinding several tweens of one property leaves the first one's start value.
        internal static int ForTarget(object target, bool byId, object id, Action<Tween> act)
        {
            var all = tweens.ToArray();
            int n = 0;
            for (int i = all.Length - 1; i >= 0; i--)
            {
                var t = all[i];
                if (!t.active || t.parent != null || !ReferenceEquals(t.target, target) || byId && !Equals(t.id, id)) continue;
                act(t);
                n++;
            }
            return n;
        }

        public static int Play(object target) => ForTarget(target, false, null, t => t.Play());
        public static int Play(object target, object id) => ForTarget(target, true, id, t => t.Play());
        public static int PlayBackwards(object target) => ForTarget(target, false, null, t => t.PlayBackwards());
        public static int Rewind(object target) => ForTarget(target, false, null, t => t.Rewind());
        public static int Restart(object target, bool includeDelay = true, float changeDelayTo = -1) =>
            ForTarget(target, false, null, t => t.Restart(includeDelay, changeDelayTo));
        public static int Restart(object target, object id, bool includeDelay = true, float changeDelayTo = -1) =>
            ForTarget(target, true, id, t => t.Restart(includeDelay, changeDelayTo));
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        { if (t != null) t.ease = ease; return t; }
        /// <summary>
        /// Every loop here restarts from the start value, as DOTween's default LoopType.Restart
        /// does; this stub takes no loop type, so there are no Yoyo or Incremental loops.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        { if (t != null) t.loops = loops < 0 ? -1 : Math.Max(1, loops); return t; }

        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        { if (t != null) t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        { if (t != null) t.autoKill = autoKillOnCompletion; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween
        { if (t != null) t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween
        { if (t != null) t.target = target; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t == null) return t;
            t.delay = Math.Max(0f, delay);
            if (!t.started) t.delayLeft = t.delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        { if (t != null) t.onComplete = action; return t; }
    }

    public static class TweenExtensions
    {
        static bool Controllable(Tween t) => t != null && t.active && t.parent == null;

        public static T Play<T>(this T t) where T : Tween { if (Controllable(t)) t.paused = false; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (Controllable(t)) t.paused = true; return t; }

        // Goes back toward position 0 and stops there, paused.
        public static void PlayBackwards(this Tween t)
        {
            if (!Controllable(t)) return;
            t.backwards = true;
            t.complete = false;
            t.paused = false;
        }

        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1)
        {
            if (!Controllable(t)) return;
            if (changeDelayTo >= 0) t.delay = changeDelayTo;
            t.GoToStart();
            t.delayLeft = includeDelay ? t.delay : 0f;
            t.paused = false;
        }

        /// <summary>
        /// DOTween's Rewind takes an includeDelay argument; this one always re-arms the full delay.
        /// </summary>
        public static void Rewind(this Tween t)
        {
            if (!Controllable(t)) return;
            t.GoToStart();
            t.delayLeft = t.delay;
            t.paused = true;
        }

        public static void Complete(this Tween t)
        {
            if (Controllable(t) && !t.complete) t.Finish();
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (!Controllable(t)) return;
            if (complete) t.Complete();
            if (t.active) t.DoKill();
        }

        public static bool IsPlaying(this Tween t) => t != null && t.active && !t.paused && !t.complete;
        public static bool IsComplete(this Tween t) => t != null && t.active && t.complete;
    }
}
