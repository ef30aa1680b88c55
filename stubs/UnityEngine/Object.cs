// Stand-in for the engine's Object base class (UnityEngine): names, "fake null" after Destroy, deferred Destroy,
// Instantiate as a deep copy of a GameObject subtree, FindObjectOfType; plus the engine's attributes and UnityException.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        string _name = "";
        /// <summary>Set at the end of the frame in which Destroy was called; from then on the object equals null.</summary>
        internal bool destroyed;

        public virtual string name { get => _name; set => _name = value ?? ""; }

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // ---- Destroy ----
        public static void Destroy(Object obj) => Engine.RequestDestroy(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            // Here an object's whole hierarchy is kept by flagging its root. Unity keeps only root
            // objects, or components on them, and for a child it logs a warning instead of keeping
            // the root.
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- Instantiate ----
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Cloner.Instantiate(original, position, rotation);

        // ---- Find ----
        /// <summary>The first component (or GameObject) of type T on a live, active object, in creation order.</summary>
        public static T FindObjectOfType<T>()
        {
            // Objects come back in creation order here, while Unity makes no promise about the
            // order.
            foreach (var o in Engine.FindObjects(typeof(T))) return (T)(object)o;
            return default;
        }
        public static T[] FindObjectsOfType<T>()
        {
            var list = new List<T>();
            foreach (var o in Engine.FindObjects(typeof(T))) list.Add((T)(object)o);
            return list.ToArray();
        }
    }

    /// <summary>Thrown by scripts as the engine's own exception type.</summary>
    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    /// <summary>AddComponent adds the required component first, as the engine does.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is taken here. Unity's RequireComponent also has constructors for
        /// two and three types, stored in m_Type1 and m_Type2, and those components are added as
        /// well.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    /// <summary>
    /// Deep copy of a GameObject subtree as Instantiate makes it: each component is a new instance made by its
    /// constructor (field initializers run), then the serialized fields (public or [SerializeField], not
    /// [NonSerialized], not static/readonly, of a serializable type) are copied. References to objects inside the
    /// copied subtree are remapped into the copy; lists and arrays are new containers; [Serializable] classes are
    /// copied by value. Engine components copy all their state.
    /// </summary>
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // A non-GameObject original, such as a ScriptableObject, gets a shallow memberwise
                // copy here. Its list and class-typed fields stay shared with the original, and
                // its name gets no (Clone) suffix, whereas Unity copies the serialized fields and
                // appends (Clone).
                return (Object)CloneMemberwise(original);
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(srcGo, map, live: false);
            root.name = srcGo.name + "(Clone)";
            Transform st = srcGo.transform, rt = root.transform;
            if (pos == null) { rt.localPosition = st.position; rt.localRotation = st.rotation; }
            else { rt.position = pos.Value; rt.rotation = rot ?? Quaternion.identity; }
            Engine.MakeLive(root);
            return original is GameObject ? root : (Object)map[original];
        }

        static object CloneMemberwise(object o) =>
            typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);

        /// <summary>Copies a subtree without making it live (no lifecycle); the caller decides.</summary>
        internal static GameObject CloneTree(GameObject src, Dictionary<object, object> map, bool live)
        {
            var pairs = new List<(Component, Component)>();
            var root = CloneNode(src, map, pairs);
            foreach (var (s, d) in pairs) CopyFields(s, d, map);
            return root;
        }

        static GameObject CloneNode(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, false);
            go.activeSelfRaw = src.activeSelfRaw;
            go.tag = src.tag;
            map[src] = go;
            Transform st = src.transform;
            Transform dt = st is RectTransform ? go.MakeRectTransform() : go.transform;
            dt.CopyLocalFrom(st);
            map[st] = dt;
            for (int i = 1; i < src.components.Count; i++)
            {
                var c = src.components[i];
                if (c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObjectRaw = go;
                go.components.Add(n);
                if (c is Behaviour b) ((Behaviour)n).enabledRaw = b.enabledRaw;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (var child in st.children.ToArray())
            {
                if (child.gameObject.destroyed) continue;
                var cc = CloneNode(child.gameObject, map, pairs);
                cc.transform.AttachRaw(dt);
            }
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && !IsSerializedField(f)) continue;
                    if (f.IsInitOnly && !engine) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
                }
            }
        }

        internal static bool IsSerializedField(FieldInfo f)
        {
            if (f.IsStatic || f.IsLiteral || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Events.UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            if (t.IsInterface || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t == typeof(object)) return false;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.GetCustomAttribute<SerializableAttribute>() != null;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case string _: return v;
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case Events.UnityEventBase e: return e.CloneRemapped(x => x != null && map.TryGetValue(x, out var m) ? m : x);
                case Array a:
                    {
                        var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                        for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                        return r;
                    }
            }
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var src = (IList)v;
                var r = (IList)Activator.CreateInstance(t);
                foreach (var item in src) r.Add(CopyValue(item, map, depth + 1));
                return r;
            }
            if (depth < 10 && !typeof(Delegate).IsAssignableFrom(t) && t.GetCustomAttribute<SerializableAttribute>() != null
                && (t.Namespace == null || !t.Namespace.StartsWith("System")))
            {
                object r;
                try { r = Activator.CreateInstance(t, true); } catch (MissingMethodException) { r = RuntimeHelpers.GetUninitializedObject(t); }
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (IsSerializedField(f)) f.SetValue(r, CopyValue(f.GetValue(v), map, depth + 1));
                return r;
            }
            return v; // other references (engine-internal state): shared
        }
    }
}
