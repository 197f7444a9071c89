// Stand-in for UnityEngine.Object: names, destroy with Unity's null semantics, find, instantiate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name { get { return objName; } set { objName = value; } }

        /// <summary>
        /// Unity's instance IDs are unique, but runtime hash codes can repeat among live objects.
        /// Two objects may therefore share an ID here, and with it a hash code.
        /// </summary>
        public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }

        public override int GetHashCode() { return GetInstanceID(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t <= 0f) Engine.QueueDestroy(obj);
            else Engine.Delay(t, () => Engine.QueueDestroy(obj));
        }

        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.scene = Engine.DontDestroyScene;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type == typeof(GameObject)) { list.Add(go); continue; }
                foreach (Component c in go.components)
                    if (type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)) list.Add(c);
            }
            return list.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent); }

        /// <summary>
        /// worldPositionStays is ignored. The copy is always placed as with false, keeping the
        /// original's local values under parent, whereas Unity keeps the world position when the
        /// flag is true.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Instantiate((Object)original, parent); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T copy = (T)Instantiate((Object)original, null);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T copy = Instantiate(original, position, rotation);
            Transform t = copy is GameObject g ? g.transform : (copy as Component)?.transform;
            if (t != null) t.SetParent(parent, true);
            return copy;
        }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (original is GameObject go) return Cloner.Clone(go, parent);
            if (original is Component c)
            {
                GameObject copy = Cloner.Clone(c.gameObject, parent);
                int i = c.gameObject.components.IndexOf(c);
                return copy.components[i];
            }
            var shallow = (Object)original.MemberwiseClone();
            shallow.destroyed = false;
            return shallow;
        }
    }

    /// <summary>Deep copy of a GameObject hierarchy; references inside the copied hierarchy point at the copies.</summary>
    static class Cloner
    {
        public static GameObject Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, parent, map);
            foreach (var pair in map)
                if (pair.Value is Component comp && !(comp is Transform)) Remap(comp, map);
            copy.name = original.name + "(Clone)";
            Engine.Awaken(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, false, src.transform is RectTransform);
            map[src] = dst;
            dst.tag = src.tag; dst.layer = src.layer;
            dst.activeSelfField = src.activeSelf;
            Transform st = src.transform, dt = dst.transform;
            map[st] = dt;
            dt.CopyFrom(st);
            if (parent != null) dt.SetParent(parent, false);
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                var cc = (Component)c.CloneRaw();
                cc.gameObjectField = dst;
                dst.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children.ToArray()) CopyTree(child.gameObject, dt, map);
            return dst;
        }

        /// <summary>
        /// Only fields holding an Object directly, or an array of Objects, are pointed at the
        /// copies. Lists and nested serializable classes keep referring to the originals, where
        /// Unity would remap them too.
        /// </summary>
        static void Remap(Component comp, Dictionary<Object, Object> map)
        {
            for (Type t = comp.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(comp);
                    if (v is Object o && map.TryGetValue(o, out Object n)) f.SetValue(comp, n);
                    else if (v is Array arr && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType()))
                    {
                        var copy = (Array)arr.Clone();
                        for (int i = 0; i < copy.Length; i++)
                            if (copy.GetValue(i) is Object e && map.TryGetValue(e, out Object ne)) copy.SetValue(ne, i);
                        f.SetValue(comp, copy);
                    }
                }
            }
        }
    }
}
