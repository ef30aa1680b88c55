// Stand-in for the engine's GameObject (UnityEngine): headless, no rendering. Holds a name, tag, active flag and
// an ordered list of components (the first is always its Transform); lifecycle goes through Engine.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfRaw = true;
        /// <summary>Part of the running scene (false for prefab assets loaded from views).</summary>
        internal bool isLive;
        internal bool dontDestroyOnLoad;
        string _tag = "Untagged";

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool live)
        {
            this.name = name;
            var t = new Transform();
            t.gameObjectRaw = this;
            components.Add(t);
            if (live) Engine.MakeLive(this);
        }

        public GameObject gameObject => this;
        public Transform transform => (Transform)components[0];
        /// <summary>
        /// Any string is accepted as a tag here, and null becomes Untagged. Unity throws a
        /// UnityException when the tag is not defined in its tag manager.
        /// </summary>
        public string tag { get => _tag; set => _tag = value ?? "Untagged"; }

        public bool activeSelf => activeSelfRaw;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parentRaw)
                    if (!t.gameObjectRaw.activeSelfRaw) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfRaw == value) return;
            activeSelfRaw = value;
            Engine.RefreshTree(this);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: not a component type: " + type);
            if (typeof(Transform).IsAssignableFrom(type))
                return typeof(RectTransform).IsAssignableFrom(type) ? MakeRectTransform() : transform;
            foreach (var req in type.GetCustomAttributes<RequireComponent>(true))
                if (req.m_Type0 != null && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObjectRaw = this;
            components.Add(c);
            if (isLive) { Engine.Register(c); Engine.Refresh(c); }
            return c;
        }

        /// <summary>Turns this object's Transform into a RectTransform, keeping hierarchy and values.</summary>
        internal RectTransform MakeRectTransform()
        {
            if (components[0] is RectTransform r) return r;
            var old = (Transform)components[0];
            var rt = new RectTransform();
            rt.gameObjectRaw = this;
            rt.CopyLocalFrom(old);
            rt.parentRaw = old.parentRaw;
            if (old.parentRaw != null) { var sib = old.parentRaw.children; sib[sib.IndexOf(old)] = rt; }
            rt.children.AddRange(old.children);
            foreach (var ch in rt.children) ch.parentRaw = rt;
            old.children.Clear();
            components[0] = rt;
            old.destroyed = true;
            return rt;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components) if (c is T t) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r, true);
            return r.Count > 0 ? r[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var r = new List<T>();
            Collect(this, includeInactive, r, false);
            return r.ToArray();
        }
        static bool Collect<T>(GameObject go, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy) return false;
            foreach (var c in go.components)
                if (c is T t) { into.Add(t); if (firstOnly) return true; }
            foreach (var ch in go.transform.children.ToArray())
                if (Collect(ch.gameObjectRaw, includeInactive, into, firstOnly) && firstOnly) return true;
            return false;
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parentRaw)
            {
                if (!t.gameObjectRaw.activeInHierarchy) continue;
                var c = t.gameObjectRaw.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // ---- static find ----
        /// <summary>An active live object by name ("Hand") or by path ("Canvases/DialogCanvas"), roots first.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            string path = name.TrimStart('/');
            string[] parts = path.Split('/');
            foreach (var r in Engine.LiveRoots())
            {
                if (!r.activeSelfRaw || r.name != parts[0]) continue;
                var hit = Walk(r, parts, 1);
                if (hit != null) return hit;
            }
            if (rootOnly) return null;
            foreach (var go in Engine.LiveObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                var hit = Walk(go, parts, 1);
                if (hit != null) return hit;
            }
            return null;
        }
        static GameObject Walk(GameObject go, string[] parts, int i)
        {
            if (i == parts.Length) return go;
            foreach (var ch in go.transform.children)
                if (ch.gameObjectRaw.activeSelfRaw && ch.gameObjectRaw.name == parts[i])
                {
                    var hit = Walk(ch.gameObjectRaw, parts, i + 1);
                    if (hit != null) return hit;
                }
            return null;
        }
    }
}
