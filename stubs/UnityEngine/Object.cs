// Stand-in for the Unity engine (not a rebuilt engine): UnityEngine.Object with Unity's
// "destroyed objects compare equal to null", Destroy and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextInstanceId = 1;
        readonly int instanceId = nextInstanceId++;
        internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            return instanceId;
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        /// <summary>
        /// Compares references only, so a destroyed object's Equals(null) is false here, unlike
        /// Unity, where Equals follows the same destroyed-equals-null rule as ==.
        /// </summary>
        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>Destroys the object at the end of the current frame, as Unity does.</summary>
        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            EngineLoop.QueueDestroy(obj, Time.time + t);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
                return;
            EngineLoop.DestroyNow(obj);
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, which keeps the target alive when a new scene
        /// loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            // For an original that is neither a GameObject nor a Component, CloneValue hands back
            // the very same object, because every Object maps to itself there, unlike Unity, which
            // returns a new copy.
            if (source == null)
                return (Object)CloneValue(original, new Dictionary<object, object>());
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = Cloner.CloneHierarchy(source, map);
            clone.name = source.name + "(Clone)";
            if (parent != null)
                clone.transform.SetParent(parent, false);
            Cloner.Activate(clone);
            return (Object)map[original];
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineLoop.AllGameObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T t)
                    return t;
                T c = go.GetComponent<T>();
                if (c != null)
                    return c;
            }
            return null;
        }

        internal static object CloneValue(object value, Dictionary<object, object> map)
        {
            return Cloner.CloneValue(value, map);
        }
    }

    /// <summary>Deep copy used by Instantiate: serialized fields are copied, references into the
    /// copied hierarchy point at the copies, references outside it stay.</summary>
    static class Cloner
    {
        internal static GameObject CloneHierarchy(GameObject source, Dictionary<object, object> map)
        {
            GameObject clone = new GameObject(source.name);
            clone.SetActiveSilently(source.activeSelf);
            clone.tag = source.tag;
            clone.layer = source.layer;
            map[source] = clone;
            map[source.transform] = clone.transform;
            Transform st = source.transform, ct = clone.transform;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            foreach (Component comp in source.components)
            {
                if (comp is Transform)
                    continue;
                Component copy = (Component)Activator.CreateInstance(comp.GetType(), true);
                copy.AttachTo(clone);
                if (comp is Behaviour b)
                    ((Behaviour)copy).SetEnabledSilently(b.enabled);
                if (copy is Behaviour copied)
                    EngineLoop.behaviours.Add(copied); // a copy gets Start, Update and LateUpdate too
                clone.components.Add(copy);
                map[comp] = copy;
            }
            foreach (Transform child in st.children)
            {
                GameObject childClone = CloneHierarchy(child.gameObject, map);
                childClone.transform.SetParentSilently(ct);
            }
            foreach (Component comp in source.components)
            {
                if (comp is Transform)
                    continue;
                Component copy = (Component)map[comp];
                foreach (FieldInfo f in Serialization.SerializedFields(comp.GetType()))
                    f.SetValue(copy, CloneValue(f.GetValue(comp), map));
            }
            return clone;
        }

        internal static object CloneValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            object mapped;
            if (map.TryGetValue(value, out mapped))
                return mapped;
            Type t = value.GetType();
            if (value is Object || t.IsPrimitive || t.IsEnum || value is string || value is Delegate)
                return value;
            if (t.IsArray)
            {
                Array src = (Array)value;
                Array dst = Array.CreateInstance(t.GetElementType(), src.Length);
                map[value] = dst;
                for (int i = 0; i < src.Length; i++)
                    dst.SetValue(CloneValue(src.GetValue(i), map), i);
                return dst;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList dst = (IList)Activator.CreateInstance(t);
                map[value] = dst;
                foreach (object item in (IList)value)
                    dst.Add(CloneValue(item, map));
                return dst;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsValueType)
            {
                object dst = Activator.CreateInstance(t, true);
                map[value] = dst;
                foreach (FieldInfo f in Serialization.SerializedFields(t))
                    f.SetValue(dst, CloneValue(f.GetValue(value), map));
                return dst;
            }
            // A value of any other reference type, such as a Dictionary or a class without
            // [Serializable], is shared by reference with the copy, unlike Unity, which does not
            // serialize such a field and leaves the copy what its constructor gives.
            return value;
        }

        /// <summary>Awake and OnEnable for the copies once every field is set, as Unity does.</summary>
        internal static void Activate(GameObject clone)
        {
            if (clone.activeInHierarchy)
                EngineLoop.RefreshHierarchy(clone);
        }
    }
}
