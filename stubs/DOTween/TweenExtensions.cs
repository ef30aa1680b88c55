// Stands in for the DOTween tweening library (DG.Tweening): the chain members of tweens and sequences
// (SetEase, SetLoops, SetDelay, OnComplete, OnStart, Append, Join, InsertCallback) and the control
// members (Kill, Pause, Play, Restart). Written from the callers in src/ (called members only).
// They are extension methods, so a call on a null tween (a Sequence field not made yet) does nothing.

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null) t.ease = ease;
            return t;
        }

        /// <summary>Plays the tween loops times (-1: forever, never completes; 0 counts as 1).</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t != null && !t.started) t.loops = loops < 0 ? -1 : loops == 0 ? 1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t != null && !t.started) t.loopType = loopType;
            return t.SetLoops(loops);
        }

        /// <summary>Waits this many seconds before the tween starts (inside a Sequence: before it starts there).</summary>
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.started)
            {
                t.delay = System.Math.Max(0f, delay);
                t.delayLeft = t.delay;
            }
            return t;
        }

        /// <summary>Called on the frame the tween ends (for a nested tween: when it ends inside its Sequence).</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onComplete = action;
            return t;
        }

        /// <summary>Called when the tween starts, after its delay, before it reads its start values.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null) t.onStart = action;
            return t;
        }

        /// <summary>Adds the tween at the end of the sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            s?.AddAppend(t);
            return s;
        }

        /// <summary>Adds the tween at the start time of the last tween or callback added.</summary>
        public static Sequence Join(this Sequence s, Tween t)
        {
            s?.AddJoin(t);
            return s;
        }

        /// <summary>Calls the callback when the sequence's timeline passes atPosition seconds.</summary>
        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s?.AddCallback(atPosition, callback);
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween (a Sequence with its nested tweens). complete: plays it to its end first,
        /// with its callbacks. Safe to call from the tween's own OnComplete and on a dead or null tween.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || t.killed) return;
            if (complete && t.parent == null) t.ForceComplete();
            t.KillNow();
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed) t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && !t.killed) t.playing = true;
            return t;
        }

        /// <summary>Jumps back to the start values and plays again. includeDelay: waits the delay again;
        /// changeDelayTo &gt;= 0 sets a new delay (-1 keeps it). Does nothing on a killed (or completed) tween.</summary>
        public static void Restart(this Tween t, bool includeDelay = true, float changeDelayTo = -1f)
        {
            if (t == null || t.killed || t.parent != null) return;
            t.DoRestart(includeDelay, changeDelayTo);
        }
    }
}
