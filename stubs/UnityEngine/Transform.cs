// Stand-in for the engine's Transform and RectTransform (UnityEngine): the object hierarchy (children in sibling
// order) and local/world position, rotation and scale with real parent math. Headless: no layout.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps the object tree as parent links plus ordered child lists, and stores only local
    /// position, rotation and scale; world position, rotation and scale are worked out on each read
    /// by walking up the parent chain, so moving a parent moves every descendant. SetParent keeps
    /// both links in step through AttachRaw and, once the object is live, hands it to
    /// Engine.RefreshTree.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPositionRaw;
        internal Quaternion localRotationRaw = Quaternion.identity;
        internal Vector3 localScaleRaw = Vector3.one;
        internal Transform parentRaw;
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform() { }

        internal void CopyLocalFrom(Transform src)
        {
            localPositionRaw = src.localPositionRaw; localRotationRaw = src.localRotationRaw; localScaleRaw = src.localScaleRaw;
            if (src is RectTransform s && this is RectTransform d)
            {
                d.sizeDelta = s.sizeDelta;
            }
        }

        // ---- hierarchy ----
        public Transform parent { get => parentRaw; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentRaw != null) t = t.parentRaw; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count) throw new UnityException("Transform child out of bounds");
            return children[index];
        }
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < children.Count; i++) yield return children[i];
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentRaw)) return;
            for (var t = p; t != null; t = t.parentRaw)
                if (ReferenceEquals(t, this)) { Debug.LogError("SetParent: a transform cannot be its own ancestor"); return; }
            Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
            AttachRaw(p);
            if (worldPositionStays)
            {
                position = wp; rotation = wr;
                var ps = p != null ? p.lossyScale : Vector3.one;
                localScaleRaw = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
            }
            if (gameObjectRaw.isLive) Engine.RefreshTree(gameObjectRaw);
        }

        /// <summary>Re-parents without touching local values or lifecycle (used while building trees).</summary>
        internal void AttachRaw(Transform p)
        {
            parentRaw?.children.Remove(this);
            parentRaw = p;
            p?.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            // On a root transform this stub leaves the order unchanged, unlike Unity, which
            // reorders the object among the scene's root objects.
            if (parentRaw == null) return;
            var list = parentRaw.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        /// <summary>A descendant by name or relative path "A/B" (inactive ones included, as in the engine).</summary>
        public Transform Find(string n)
        {
            if (n == null) return null;
            Transform cur = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.children) if (c.gameObjectRaw.name == part) { next = c; break; }
                if (next == null) return null;
                cur = next;
            }
            return cur;
        }

        // ---- local values ----
        public Vector3 localPosition { get => localPositionRaw; set => localPositionRaw = value; }
        public Quaternion localRotation { get => localRotationRaw; set => localRotationRaw = value; }
        public Vector3 localScale { get => localScaleRaw; set => localScaleRaw = value; }
        public Vector3 localEulerAngles { get => localRotationRaw.eulerAngles; set => localRotationRaw = Quaternion.Euler(value); }

        // ---- world values ----
        public Vector3 position
        {
            get => parentRaw == null ? localPositionRaw : parentRaw.TransformPoint(localPositionRaw);
            set => localPositionRaw = parentRaw == null ? value : parentRaw.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentRaw == null ? localRotationRaw : parentRaw.rotation * localRotationRaw;
            set => localRotationRaw = parentRaw == null ? value : Quaternion.Inverse(parentRaw.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parentRaw == null ? localScaleRaw : Vector3.Scale(parentRaw.lossyScale, localScaleRaw);

        public Vector3 TransformPoint(Vector3 p)
        {
            for (var t = this; t != null; t = t.parentRaw)
                p = t.localRotationRaw * Vector3.Scale(t.localScaleRaw, p) + t.localPositionRaw;
            return p;
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var chain = new List<Transform>();
            for (var t = this; t != null; t = t.parentRaw) chain.Add(t);
            for (int i = chain.Count - 1; i >= 0; i--)
            {
                var t = chain[i];
                p = Quaternion.Inverse(t.localRotationRaw) * (p - t.localPositionRaw);
                p = new Vector3(Div(p.x, t.localScaleRaw.x), Div(p.y, t.localScaleRaw.y), Div(p.z, t.localScaleRaw.z));
            }
            return p;
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>Turns by the Euler angles about the object's own axes.</summary>
        public void Rotate(Vector3 eulers) => localRotationRaw = localRotationRaw * Quaternion.Euler(eulers);
    }

    /// <summary>A Transform for UI. The size is kept as a value only; anchoredPosition is localPosition x/y (centred
    /// anchors).</summary>
    public sealed class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);
        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPositionRaw.x, localPositionRaw.y);
            set => localPositionRaw = new Vector3(value.x, value.y, localPositionRaw.z);
        }
    }
}
