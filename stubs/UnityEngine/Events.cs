// Stand-in for the engine's events (UnityEngine.Events): the UnityAction delegate and UnityEvent with runtime
// listeners (AddListener) and persistent calls (the inspector's wiring, set up from views).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public abstract class UnityEventBase
    {
        /// <summary>An inspector call: method on target (a component or GameObject) with an optional fixed argument.</summary>
        internal sealed class PersistentCall
        {
            public Object target;
            public string methodName;
            public object argument;
            public bool hasArgument;
        }

        internal List<PersistentCall> persistentCalls = new List<PersistentCall>();

        internal void AddPersistentCall(Object target, string methodName, object argument, bool hasArgument) =>
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument, hasArgument = hasArgument });

        /// <summary>A copy for Instantiate: persistent calls with targets/arguments remapped; runtime listeners are not copied.</summary>
        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in persistentCalls)
                copy.persistentCalls.Add(new PersistentCall { target = (Object)remap(p.target), methodName = p.methodName, argument = remap(p.argument), hasArgument = p.hasArgument });
            return copy;
        }

        internal void InvokePersistent()
        {
            foreach (var p in persistentCalls.ToArray())
            {
                if (Object.IsNull(p.target)) continue;
                MethodInfo method = null;
                for (Type t = p.target.GetType(); t != null && method == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.Name == p.methodName && m.GetParameters().Length == (p.hasArgument ? 1 : 0)) { method = m; break; }
                if (method == null)
                {
                    Debug.LogError("UnityEvent: no method " + p.methodName + (p.hasArgument ? "(arg)" : "()") + " on " + p.target);
                    continue;
                }
                object[] args = p.hasArgument ? new[] { ConvertArgument(p.argument, method.GetParameters()[0].ParameterType) } : null;
                try { method.Invoke(p.target, args); }
                catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw(); }
            }
        }

        internal static object ConvertArgument(object arg, Type to)
        {
            if (arg == null || to.IsInstanceOfType(arg)) return arg;
            if (arg is GameObject go && typeof(Component).IsAssignableFrom(to)) return go.GetComponent(to);
            if (arg is Component c && to == typeof(GameObject)) return c.gameObject;
            if (to.IsEnum) return arg is string s ? Enum.Parse(to, s, true) : Enum.ToObject(to, arg);
            return Convert.ChangeType(arg, to, System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        /// <summary>Removes the runtime listeners (persistent calls stay, as in the engine).</summary>
        public void RemoveAllListeners() => listeners.Clear();
        /// <summary>Persistent calls first, then runtime listeners in the order added.</summary>
        public void Invoke()
        {
            InvokePersistent();
            foreach (var l in listeners.ToArray()) l();
        }
    }
}
