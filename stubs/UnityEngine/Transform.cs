// Stand-in for Unity's engine (UnityEngine): Transform (hierarchy, local and world position,
// rotation and scale), RectTransform and RectTransformUtility.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        /// <summary>
        /// This is internal here, while Unity's Transform.lossyScale is a public read-only
        /// property.
        /// </summary>
        internal Vector3 lossyScale => parentT == null ? localScl : Vector3.Scale(parentT.lossyScale, localScl);

        public Matrix4x4 localToWorldMatrix => Matrix4x4.TRS(position, rotation, lossyScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 v = localRot * Vector3.Scale(localScl, p) + localPos;
            return parentT == null ? v : parentT.TransformPoint(v);
        }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentT != null) p = parentT.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRot) * (p - localPos);
            return new Vector3(Div(v.x, localScl.x), Div(v.y, localScl.y), Div(v.z, localScl.z));
        }
        static float Div(float a, float b) => b == 0 ? 0 : a / b;
        static float Keep(float world, float parent, float local) => parent == 0 ? local : world / parent;

        public void Rotate(Vector3 eulers) => Rotate(eulers.x, eulers.y, eulers.z);
        public void Rotate(float x, float y, float z) => localRot = localRot * Quaternion.Euler(x, y, z);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRot = localRot * Quaternion.AngleAxis(angle, axis);
            else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
        }

        // ---- hierarchy ----
        public Transform parent { get => parentT; set => SetParent(value); }
        public Transform root { get { var t = this; while (t.parentT != null) t = t.parentT; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>worldPositionStays keeps the world position, rotation and scale; false keeps the local ones.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == parentT) return;
            for (var t = p; t != null; t = t.parentT)
                if (t == this) { Debug.LogError("SetParent: the new parent is a child of " + name); return; }
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScl = new Vector3(Keep(scale.x, ps.x, localScl.x), Keep(scale.y, ps.y, localScl.y), Keep(scale.z, ps.z, localScl.z));
            }
            Engine.Refresh(gameObject);
        }

        /// <summary>
        /// A root transform gives 0 here, while in Unity it gives the object's place among the
        /// scene's root objects.
        /// </summary>
        public int GetSiblingIndex() => parentT == null ? 0 : parentT.children.IndexOf(this);
        public void SetSiblingIndex(int index)
        {
            // On a root transform this does nothing, whereas Unity moves a root object within the
            // scene's list of roots.
            if (parentT == null) return;
            var list = parentT.children;
            list.Remove(this);
            list.Insert(System.Math.Clamp(index, 0, list.Count), this);
        }
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>A descendant by path of direct children ("a/b"), inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children) if (c.gameObject.objName == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        /// <summary>Puts the other transform's place in the hierarchy and its local values on this one (used when a RectTransform replaces a Transform).</summary>
        internal void TakeOver(Transform old)
        {
            CopyLocal(old);
            parentT = old.parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(old)] = this;
            foreach (var c in old.children) { c.parentT = this; children.Add(c); }
            old.children.Clear();
            old.parentT = null;
        }

        internal void CopyLocal(Transform from)
        {
            localPos = from.localPos; localRot = from.localRot; localScl = from.localScl;
        }
    }

    /// <summary>The pivot is always the centre.</summary>
    public sealed class RectTransform : Transform
    {
        /// <summary>The local x/y (anchors are not modelled).</summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>Local rectangle of size sizeDelta, centred on the local origin (the pivot).</summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point on the rect's plane, in the rect's local space; always true.</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // The cam argument is not used here, while Unity casts the screen ray through that
            // camera (null means a screen-space overlay canvas).
            Vector3 world = Camera.ScreenToWorld(new Vector3(screenPoint.x, screenPoint.y, rect.position.z));
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
