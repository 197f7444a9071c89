// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy and plain position state.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parentField;

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal void CopyFrom(Transform other)
        {
            localPosition = other.localPosition;
            localScale = other.localScale;
            localRotation = other.localRotation;
            if (this is RectTransform r && other is RectTransform o)
            {
                r.anchorMin = o.anchorMin; r.anchorMax = o.anchorMax; r.pivot = o.pivot;
                r.anchoredPosition = o.anchoredPosition; r.sizeDelta = o.sizeDelta;
            }
        }

        public Transform parent { get { return parentField; } set { SetParent(value, true); } }

        public Transform root { get { Transform t = this; while (t.parentField != null) t = t.parentField; return t; } }

        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // Sums parent local positions and ignores parent rotation and scale, unlike Unity,
            // which applies the full parent transform.
            get { Vector3 p = localPosition; for (Transform t = parentField; t != null; t = t.parentField) p += t.localPosition; return p; }
            set { localPosition = value - (parentField != null ? parentField.position : Vector3.zero); }
        }

        /// <summary>
        /// Just the local rotation; Unity composes it with every parent's rotation.
        /// </summary>
        public Quaternion rotation { get { return localRotation; } set { localRotation = value; } }

        public Vector3 eulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }

        /// <summary>
        /// Local scale only; Unity multiplies in the scales of all parents.
        /// </summary>
        public Vector3 lossyScale { get { return localScale; } }

        /// <summary>
        /// Fixed world axes whatever the rotation; Unity turns them by the object's rotation.
        /// </summary>
        public Vector3 up { get { return Vector3.up; } }
        public Vector3 right { get { return Vector3.right; } }
        public Vector3 forward { get { return Vector3.forward; } }

        public void SetParent(Transform p) { SetParent(p, true); }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 world = position;
            if (parentField != null) parentField.children.Remove(this);
            bool wasActive = gameObject.activeInHierarchy;
            parentField = p;
            if (p != null)
            {
                p.children.Add(this);
                gameObject.scene = p.gameObject.scene;
            }
            if (worldPositionStays) position = world;
            bool now = gameObject.activeInHierarchy;
            if (wasActive != now) Engine.ActiveChanged(gameObject, now);
        }

        public Transform GetChild(int index) { return children[index]; }

        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform found = null;
                foreach (Transform c in t.children) if (c.gameObject.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Transform FindChild(string n) { return Find(n); }

        public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentField) if (t == p) return true; return false; }

        /// <summary>
        /// A root object gives 0 here; Unity gives its index among the scene's roots.
        /// </summary>
        public int GetSiblingIndex() { return parentField != null ? parentField.children.IndexOf(this) : 0; }

        public void SetSiblingIndex(int index)
        {
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(Mathf.Clamp(index, 0, parentField.children.Count), this);
        }

        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        public void SetAsFirstSibling() { SetSiblingIndex(0); }

        public void Translate(Vector3 v) { localPosition += v; }

        public void Translate(float x, float y, float z) { localPosition += new Vector3(x, y, z); }

        public void Rotate(Vector3 euler) { localRotation = Quaternion.Euler(localRotation.eulerAngles + euler); }

        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }

        /// <summary>
        /// Adds axis times angle to the Euler angles, while Unity turns the object by angle degrees
        /// about the axis.
        /// </summary>
        public void Rotate(Vector3 axis, float angle) { Rotate(axis * angle); }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which turns the object to face the target.
        /// </summary>
        public void LookAt(Transform target) { }

        /// <summary>Turns the object by angle degrees about the axis through point: its position goes round the point, its rotation turns with it.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Vector3 k = axis.normalized, v = position - point;
            float a = angle * Mathf.Deg2Rad, cos = Mathf.Cos(a), sin = Mathf.Sin(a);
            Vector3 cross = new Vector3(k.y * v.z - k.z * v.y, k.z * v.x - k.x * v.z, k.x * v.y - k.y * v.x);
            float dot = k.x * v.x + k.y * v.y + k.z * v.z;
            position = point + v * cos + cross * sin + k * (dot * (1f - cos));
            Rotate(k, angle);
        }

        public void DetachChildren() { foreach (Transform c in children.ToArray()) c.SetParent(null); }

        public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta = new Vector2(100f, 100f);
        public Vector2 offsetMin;
        public Vector2 offsetMax;

        /// <summary>
        /// The setter drops value.z, while Unity also writes it to localPosition.z.
        /// </summary>
        public Vector3 anchoredPosition3D { get { return new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); } set { anchoredPosition = new Vector2(value.x, value.y); } }

        public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }

        public enum Axis { Horizontal, Vertical }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y); else sizeDelta = new Vector2(sizeDelta.x, size);
        }
    }
}
