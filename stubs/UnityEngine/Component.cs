// Stand-in for the engine's Component, Behaviour and MonoBehaviour (UnityEngine): headless. Scripts' lifecycle
// methods (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit) are found by
// reflection and called by Engine; coroutines run on Engine's frame clock.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectRaw;
        /// <summary>Awake has run (or the engine's own setup for engine components).</summary>
        internal bool awoken;
        /// <summary>OnEnable has run without a matching OnDisable.</summary>
        internal bool enabledState;

        public GameObject gameObject => gameObjectRaw;
        public Transform transform => gameObjectRaw?.transform;
        public override string name { get => gameObjectRaw != null ? gameObjectRaw.name : base.name; set { if (gameObjectRaw != null) gameObjectRaw.name = value; else base.name = value; } }

        public T GetComponent<T>() => gameObjectRaw.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObjectRaw.GetComponentInChildren<T>(false);
        public T[] GetComponentsInChildren<T>() => gameObjectRaw.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectRaw.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectRaw.GetComponentInParent<T>();

        /// <summary>Engine components' own setup, run when the component first becomes active (instead of Awake).</summary>
        internal virtual void EngineAwake() { }
        /// <summary>Engine components' own teardown when destroyed.</summary>
        internal virtual void EngineDestroy() { }
    }

    public class Behaviour : Component
    {
        internal bool enabledRaw = true;
        public bool enabled
        {
            get => enabledRaw;
            set { if (enabledRaw == value) return; enabledRaw = value; if (gameObjectRaw != null && gameObjectRaw.isLive) Engine.Refresh(this); }
        }
        public bool isActiveAndEnabled => enabledRaw && gameObjectRaw != null && gameObjectRaw.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal Action updateCall, lateUpdateCall;

        /// <summary>Runs the routine now up to its first yield, then on the frame clock. Stops when this object is destroyed or deactivated.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (gameObjectRaw == null || !gameObjectRaw.isLive || !gameObjectRaw.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Advance();
            return co;
        }
    }

    /// <summary>Resumes the coroutine on the first frame at least this many seconds later.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Resumes the coroutine at the end of the current frame (after Update, coroutines and tweens).</summary>
    public sealed class WaitForEndOfFrame { }

    /// <summary>A running coroutine: a stack of nested IEnumerators and what the top one waits for.</summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal enum Wait { Frame, Time, EndOfFrame, Routine }
        internal Wait wait;
        internal int readyFrame;
        internal double readyTime;
        internal Coroutine waitingOn;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner; stack.Push(routine);
        }

        internal void Stop()
        {
            if (done) return;
            done = true;
            stack.Clear();
            Engine.coroutines.Remove(this);
        }

        internal bool ReadyInUpdatePhase()
        {
            if (done) return false;
            if (wait == Wait.Frame) return Engine.frame >= readyFrame;
            if (wait == Wait.Time) return Engine.frame >= readyFrame && Engine.clock >= readyTime - 1e-6;
            return false;
        }

        /// <summary>Steps the routine until it yields something to wait for, or ends.</summary>
        internal void Advance()
        {
            while (!done)
            {
                if (Object.IsNull(owner) || !owner.gameObjectRaw.activeInHierarchy) { Stop(); return; }
                var top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { Stop(); Engine.ReportException(ex); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        wait = Wait.Time; readyFrame = Engine.frame + 1; readyTime = Engine.clock + w.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        wait = Wait.EndOfFrame;
                        readyFrame = Engine.inStep && Engine.phase < Engine.Phase.EndOfFrame ? Engine.frame : Engine.frame + 1;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        wait = Wait.Routine; waitingOn = other;
                        return;
                    default:
                        wait = Wait.Frame; readyFrame = Engine.frame + 1;
                        return;
                }
            }
        }

        void Finish()
        {
            done = true;
            Engine.coroutines.Remove(this);
            foreach (var co in Engine.coroutines.ToArray())
                if (!co.done && co.wait == Wait.Routine && co.waitingOn == this) { co.waitingOn = null; co.Advance(); }
        }
    }
}
