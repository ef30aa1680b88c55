// Stands in for the DOTween tweening library (DG.Tweening): the Tween, Tweener and Sequence classes and
// the DOTween.Sequence() factory. Written from the callers in src/ (called members only).
//
// A tween moves a value from its start value (read when it starts, after its delay) to its end value over
// its duration, on the engine's frame clock (TweenManager, driven by UnityEngine.Engine.Ticked). It then
// calls OnComplete on the frame it ends, never inside the call that made it. A Sequence plays the tweens
// put into it on its own timeline; a tween nested in a Sequence is driven by it and not on its own.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public static class DOTween
    {
        /// <summary>A new empty Sequence; it plays from the next frame tick on.</summary>
        public static Sequence Sequence() => new Sequence();
    }

    /// <summary>The base of Tweener and Sequence. The chain and control members are extension methods
    /// (TweenSettingsExtensions, TweenExtensions), so they may be called on a null tween.</summary>
    public abstract class Tween
    {
        internal const float Eps = 1e-5f;

        internal float duration;                  // one loop, without the delay
        internal float delay;
        internal int loops = 1;                   // -1: forever
        internal LoopType loopType = LoopType.Restart;
        internal Ease? ease;                      // null: the default curve
        internal TweenCallback onComplete, onStart;
        internal UnityEngine.Object target;       // the component the tween moves (null for a Sequence)
        internal Sequence parent;                 // set when the tween is nested in a Sequence

        internal bool killed, started;
        internal bool playing = true;
        internal bool delayPending = true;        // the delay has not been waited for yet (root tweens)
        internal float delayLeft;
        internal float elapsed;                   // time played since the start, without the delay
        internal int completedLoops;

        protected Tween() { TweenManager.Register(this); }

        internal int LoopCount => loops <= 0 ? 1 : loops; // a nested tween with -1 plays one loop

        /// <summary>The time this tween takes inside a Sequence: delay plus all its loops.</summary>
        internal float Span => delay + duration * LoopCount;

        /// <summary>Reads the start values (Tweener) or prepares the timeline (Sequence).</summary>
        internal abstract void Startup();

        /// <summary>Sets the state at position pos (0..duration) of one loop; forward tells the way time runs.</summary>
        internal abstract void ApplyAt(float pos, bool forward);

        /// <summary>Moves through one loop from prev to pos; a Sequence also calls the callbacks passed on the way.</summary>
        internal virtual void Render(float prev, float pos, bool forward) => ApplyAt(pos, forward);

        /// <summary>Called when a new loop begins (after the first); Restart loops jump back to the start.</summary>
        internal virtual void BeginLoop(bool rewind) { if (rewind) ApplyAt(0f, false); }

        /// <summary>True when the target (or a nested tween's target) has been destroyed.</summary>
        internal virtual bool TargetLost() => !ReferenceEquals(target, null) && target == null;

        void StartOnce()
        {
            if (started) return;
            started = true;
            if (onStart != null) TweenManager.Invoke(onStart);
            if (!killed) Startup();
        }

        /// <summary>One frame tick of a root tween (not nested).</summary>
        internal void Tick(float dt)
        {
            if (killed || !playing) return;
            if (TargetLost()) { KillNow(); return; }
            if (delayPending)
            {
                if (delayLeft > 0f)
                {
                    delayLeft -= dt;
                    if (delayLeft > Eps) return;
                    dt = Math.Max(0f, -delayLeft);
                }
                delayPending = false;
                delayLeft = 0f;
            }
            StartOnce();
            if (!killed) Advance(dt);
        }

        /// <summary>Plays dt seconds on from the current position, through loop ends, up to completion.</summary>
        internal void Advance(float dt)
        {
            float d = duration;
            if (d <= Eps)
            {
                // A zero-length tween ends at once (an endless one just keeps its end value).
                Render(0f, d, true);
                if (!killed && loops >= 0) Complete();
                return;
            }
            float prev = elapsed;
            elapsed += dt;
            while (!killed)
            {
                float loopStart = completedLoops * d;
                bool forward = loopType == LoopType.Restart || completedLoops % 2 == 0;
                float from = Math.Max(0f, prev - loopStart);
                if (elapsed < loopStart + d - Eps)
                {
                    float to = elapsed - loopStart;
                    if (forward) Render(from, to, true); else Render(d - from, d - to, false);
                    return;
                }
                if (forward) Render(from, d, true); else Render(d - from, 0f, false);
                if (killed) return;
                completedLoops++;
                if (loops >= 0 && completedLoops >= LoopCount) { Complete(); return; }
                prev = loopStart + d;
                BeginLoop(loopType == LoopType.Restart);
            }
        }

        void Complete()
        {
            KillNow();
            if (onComplete != null) TweenManager.Invoke(onComplete);
        }

        /// <summary>Plays to the end of the last loop, calling the callbacks on the way (Kill(true)).</summary>
        internal void ForceComplete()
        {
            if (killed || loops < 0) return;
            delayPending = false;
            StartOnce();
            if (!killed) Advance(duration * LoopCount - elapsed + 1f);
        }

        /// <summary>Stops the tween where it is, without its OnComplete.</summary>
        internal virtual void KillNow()
        {
            killed = true;
            playing = false;
        }

        /// <summary>Back to the start: the values jump to their start values and the tween plays again.</summary>
        internal void DoRestart(bool includeDelay, float changeDelayTo)
        {
            if (killed) return;
            if (changeDelayTo >= 0f) delay = changeDelayTo;
            if (started)
            {
                if (duration > Eps) BeginLoop(true);
                else ApplyAt(0f, false);
            }
            elapsed = 0f;
            completedLoops = 0;
            delayPending = true;
            delayLeft = includeDelay ? delay : 0f;
            playing = true;
        }

        /// <summary>Sets a nested tween to local time lt of its span inside the parent Sequence (no callbacks).</summary>
        internal void GotoNested(float lt)
        {
            float t = lt - delay;
            if (t < 0f)
            {
                if (started) ApplyAt(0f, false);
                return;
            }
            StartOnce();
            if (killed) return;
            float d = duration;
            if (d <= Eps) { ApplyAt(d, true); return; }
            int count = LoopCount;
            int loop;
            float pos;
            if (t >= d * count - Eps) { loop = count - 1; pos = d; }
            else { loop = (int)(t / d); pos = t - loop * d; }
            bool forward = loopType == LoopType.Restart || loop % 2 == 0;
            ApplyAt(forward ? pos : d - pos, forward);
        }
    }

    /// <summary>A tween of one value of one target (made by the DO... shortcuts).</summary>
    public sealed class Tweener : Tween
    {
        readonly Func<Action<float>> setup;
        Action<float> apply;

        /// <param name="setup">Reads the start value when the tween starts and returns the setter of the value
        /// at an eased progress (0 = start, 1 = end).</param>
        internal Tweener(UnityEngine.Object target, float duration, Func<Action<float>> setup, Ease? defaultEase = null)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.setup = setup;
            ease = defaultEase;
        }

        internal override void Startup() { apply = setup(); }

        internal override void ApplyAt(float pos, bool forward)
        {
            if (apply == null) return;
            float t = duration > Eps ? pos / duration : 1f;
            apply(t >= 1f - 1e-6f ? 1f : t <= 0f ? 0f : EaseCurves.Evaluate(ease, t));
        }
    }

    /// <summary>A timeline of tweens and callbacks (Append, Join, InsertCallback), played as one tween.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Entry
        {
            internal float start;
            internal Tween tween;          // null for a callback
            internal TweenCallback callback;
            internal int order;
            internal bool done;            // passed in the current loop
            internal float End => tween == null ? start : start + tween.Span;
        }

        readonly List<Entry> entries = new List<Entry>();
        float lastStart;

        internal Sequence() { }

        internal void Add(float start, Tween t)
        {
            if (t == null || t.killed || t.parent != null || t == this) return;
            t.parent = this;
            t.delayPending = false;
            entries.Add(new Entry { start = start, tween = t, order = entries.Count });
            lastStart = start;
            duration = Math.Max(duration, start + t.Span);
        }

        internal void AddAppend(Tween t) => Add(duration, t);
        internal void AddJoin(Tween t) => Add(lastStart, t);

        internal void AddCallback(float time, TweenCallback cb)
        {
            if (cb == null) return;
            time = Math.Max(0f, time);
            entries.Add(new Entry { start = time, callback = cb, order = entries.Count });
            lastStart = time;
            duration = Math.Max(duration, time);
        }

        internal override void Startup()
        {
            entries.Sort((a, b) => a.start != b.start ? a.start.CompareTo(b.start) : a.order.CompareTo(b.order));
        }

        internal override void ApplyAt(float pos, bool forward)
        {
            if (forward)
            {
                foreach (var e in entries)
                {
                    if (killed) return;
                    if (e.tween == null || e.tween.killed || e.done || e.start > pos + Eps) continue;
                    e.tween.GotoNested(pos - e.start);
                }
            }
            else
            {
                for (int i = entries.Count - 1; i >= 0; i--)
                {
                    var e = entries[i];
                    if (killed) return;
                    if (e.tween == null || e.tween.killed || !e.tween.started || e.End < pos - Eps) continue;
                    e.tween.GotoNested(pos - e.start);
                }
            }
        }

        internal override void Render(float prev, float pos, bool forward)
        {
            ApplyAt(pos, forward);
            if (!forward || killed) return;
            // The nested tweens that ended and the callbacks passed, in time order, once per loop.
            List<Entry> passed = null;
            foreach (var e in entries)
            {
                if (e.done || (e.tween != null && e.tween.killed) || e.End > pos + Eps) continue;
                if (e.tween != null && e.start > pos + Eps) continue;
                e.done = true;
                TweenCallback cb = e.tween != null ? e.tween.onComplete : e.callback;
                if (cb != null) (passed ??= new List<Entry>()).Add(e);
            }
            if (passed == null) return;
            passed.Sort((a, b) => a.End != b.End ? a.End.CompareTo(b.End) : a.order.CompareTo(b.order));
            foreach (var e in passed)
            {
                if (killed) return;
                TweenManager.Invoke(e.tween != null ? e.tween.onComplete : e.callback);
            }
        }

        internal override void BeginLoop(bool rewind)
        {
            foreach (var e in entries) e.done = false;
            if (!rewind) return;
            for (int i = entries.Count - 1; i >= 0; i--)
            {
                var t = entries[i].tween;
                if (t == null || t.killed || !t.started) continue;
                t.GotoNested(-1f - t.delay);
            }
        }

        internal override bool TargetLost()
        {
            foreach (var e in entries)
                if (e.tween != null && !e.tween.killed && e.tween.TargetLost()) return true;
            return false;
        }

        internal override void KillNow()
        {
            base.KillNow();
            foreach (var e in entries) if (e.tween != null && !e.tween.killed) e.tween.KillNow();
        }
    }

    /// <summary>Plays the root tweens once a frame, hooked to the engine's frame tick on first use.</summary>
    internal static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();
        static readonly List<Tween> pending = new List<Tween>();   // made since the last tick: they start on the next one
        static bool ticking;
        static readonly List<Exception> errors = new List<Exception>();

        static TweenManager()
        {
            UnityEngine.Engine.Ticked += Tick;
            UnityEngine.Engine.Resetting += KillAll;
        }

        /// <summary>A fresh engine (Engine.Reset) starts with no tweens.</summary>
        static void KillAll()
        {
            foreach (var t in active) t.KillNow();
            foreach (var t in pending) t.KillNow();
            active.Clear();
            pending.Clear();
        }

        internal static void Register(Tween t) => pending.Add(t);

        static void Tick(float dt)
        {
            foreach (var t in pending) if (!t.killed && t.parent == null) active.Add(t);
            pending.Clear();
            ticking = true;
            try
            {
                // Tweens made by callbacks during this loop land in pending, so the list is not changed here.
                for (int i = 0; i < active.Count; i++)
                {
                    var t = active[i];
                    if (t.killed || t.parent != null) continue;
                    try { t.Tick(dt); }
                    catch (Exception e) { t.KillNow(); errors.Add(e); }
                }
            }
            finally
            {
                ticking = false;
                active.RemoveAll(t => t.killed || t.parent != null);
            }
            // Thrown once the bookkeeping is done; the engine logs what a Ticked handler throws.
            if (errors.Count > 0)
            {
                var list = errors.ToArray();
                errors.Clear();
                if (list.Length == 1) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(list[0]).Throw();
                throw new AggregateException("Exceptions in tween callbacks", list);
            }
        }

        /// <summary>Runs a callback of a tween. During a tick an exception is kept and thrown when the tick has
        /// finished its bookkeeping, so the other tweens and callbacks still run on that frame.</summary>
        internal static void Invoke(TweenCallback cb)
        {
            if (!ticking) { cb(); return; }
            try { cb(); }
            catch (Exception e) { errors.Add(e); }
        }

        /// <summary>Kills the root tweens of that target without completing them; returns how many.</summary>
        internal static int KillTarget(object target)
        {
            int n = 0;
            foreach (var list in new[] { active, pending })
                foreach (var t in list)
                    if (!t.killed && t.parent == null && ReferenceEquals(t.target, target)) { t.KillNow(); n++; }
            return n;
        }
    }
}
