// Stand-in for the Unity engine (not a rebuilt engine). There are no scenes or prefab files:
// when a component is added, each serialized field that is null and holds a GameObject, a
// Component or an array/List of those is filled as a saved prefab would be (not a
// [HideInInspector] one: the inspector never sets it, the code assigns it), with a child
// GameObject named after the field. Arrays get 5 elements unless
// Resources/Prefabs/<ClassName>.json gives {"field": length}; an array the class already made
// keeps its length and gets its empty elements filled (an empty List it made gets the length the
// file gives). The file may also name the class of a
// child whose component is a subclass of the field's type, {"field[0]": "ClassName"}, and the
// components of GameObjects the child sits under, {"field": "ParentClass/ClassName"} (the last
// name may be the field's own type), or that a field is a component on the GameObject of another
// field, {"field": "@otherField"}, or a child the prefab holds by name under a field's object,
// {"field/Child name": "ClassName"} ("field/" for the field's own object). A class name led by
// "-" ("-" alone for the field's own type) marks a child the prefab keeps inactive.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    static class Serialization
    {
        public const int MaxDepth = 4;
        public const int DefaultArrayLength = 5;

        static int depth;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<string, Dictionary<string, int>> lengthCache = new Dictionary<string, Dictionary<string, int>>();
        static readonly Dictionary<string, Dictionary<string, string>> classCache = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>The fields Unity serializes: public or [SerializeField], not static,
        /// readonly or [NonSerialized], declared by the game's classes.</summary>
        public static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields))
                return fields;
            List<FieldInfo> list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                        continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        list.Add(f);
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool IsWireable(Type t)
        {
            return t == typeof(GameObject) || (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        public static void WirePrefabFields(Component comp)
        {
            if (depth >= MaxDepth)
                return;
            depth++;
            try
            {
                List<FieldInfo> sharing = new List<FieldInfo>();
                foreach (FieldInfo f in SerializedFields(comp.GetType()))
                {
                    if (f.IsDefined(typeof(HideInInspector), false))
                        continue;
                    object value = f.GetValue(comp);
                    Type ft = f.FieldType;
                    string className;
                    if (value == null && PrefabClasses(comp).TryGetValue(f.Name, out className) && className.StartsWith("@"))
                    {
                        sharing.Add(f);
                        continue;
                    }
                    if (value is Array made && ft.IsArray && IsWireable(ft.GetElementType()))
                    {
                        // An array the class makes with its length: the prefab fills its elements.
                        for (int i = 0; i < made.Length; i++)
                            if (made.GetValue(i) == null)
                                made.SetValue(MakeChild(comp, f.Name + "[" + i + "]", ft.GetElementType()), i);
                        continue;
                    }
                    // A List the class makes empty is replaced by the prefab's when the prefab file gives its length.
                    if (value is IList { Count: 0 } && !ft.IsArray && PrefabClasses(comp) != null && lengthCache[comp.GetType().Name].ContainsKey(f.Name))
                        value = null;
                    if (value != null)
                        continue;
                    if (IsWireable(ft))
                    {
                        f.SetValue(comp, MakeChild(comp, f.Name, ft));
                    }
                    else if (ft.IsArray && IsWireable(ft.GetElementType()))
                    {
                        Array array = Array.CreateInstance(ft.GetElementType(), ArrayLength(comp, f));
                        for (int i = 0; i < array.Length; i++)
                            array.SetValue(MakeChild(comp, f.Name + "[" + i + "]", ft.GetElementType()), i);
                        f.SetValue(comp, array);
                    }
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && IsWireable(ft.GetGenericArguments()[0]))
                    {
                        IList list = (IList)Activator.CreateInstance(ft);
                        int n = ArrayLength(comp, f);
                        for (int i = 0; i < n; i++)
                            list.Add(MakeChild(comp, f.Name + "[" + i + "]", ft.GetGenericArguments()[0]));
                        f.SetValue(comp, list);
                    }
                }
                foreach (FieldInfo f in sharing)
                {
                    // "@field": the component sits on the GameObject of that other field.
                    object other = SerializedFields(comp.GetType()).First(o => o.Name == PrefabClasses(comp)[f.Name].Substring(1)).GetValue(comp);
                    GameObject go = other is Component c ? c.gameObject : other as GameObject;
                    if (go != null)
                        f.SetValue(comp, f.FieldType == typeof(GameObject) ? (object)go : (go.GetComponent(f.FieldType) ?? go.AddComponent(f.FieldType)));
                }
                foreach (KeyValuePair<string, string> named in PrefabClasses(comp).Where(p => p.Key.Contains('/')))
                {
                    // "field/Child/Grandchild": a child the prefab holds by name under a field's object.
                    string[] names = named.Key.Split('/');
                    object owner = SerializedFields(comp.GetType()).FirstOrDefault(o => o.Name == names[0])?.GetValue(comp);
                    Transform parent = owner is Component oc ? oc.transform : (owner as GameObject)?.transform;
                    for (int i = 1; parent != null && i < names.Length && names[i].Length > 0; i++)
                    {
                        Transform child = parent.Find(names[i]);
                        if (child == null)
                        {
                            child = new GameObject(names[i]).transform;
                            child.SetParent(parent, false);
                        }
                        parent = child;
                    }
                    Type childType = FindType(named.Value);
                    if (parent != null && childType != null && parent.GetComponent(childType) == null)
                        parent.gameObject.AddComponent(childType);
                }
            }
            finally
            {
                depth--;
            }
        }

        static object MakeChild(Component owner, string name, Type type)
        {
            Transform parent = owner.transform;
            string className;
            bool inactive = PrefabClasses(owner).TryGetValue(name, out className) && className.StartsWith("-");
            if (inactive)
                className = className.Substring(1);
            if (!string.IsNullOrEmpty(className))
            {
                // "Parent/Class": the child sits under a GameObject holding the parent's component.
                string[] path = className.Split('/');
                for (int i = 0; i < path.Length - 1; i++)
                {
                    GameObject holder = new GameObject(name);
                    holder.transform.SetParent(parent, false);
                    Type holderType = FindType(path[i]);
                    if (holderType != null && typeof(Component).IsAssignableFrom(holderType))
                        holder.AddComponent(holderType);
                    parent = holder.transform;
                }
                Type prefabType = FindType(path[path.Length - 1]);
                if (prefabType != null && type.IsAssignableFrom(prefabType))
                    type = prefabType;
            }
            GameObject go = new GameObject(name);
            go.SetActive(!inactive);
            go.transform.SetParent(parent, false);
            if (type == typeof(GameObject))
                return go;
            if (type == typeof(Transform))
                return go.transform;
            return go.AddComponent(type);
        }

        /// <summary>A component class of the game or of a stand-in, by name.</summary>
        static Type FindType(string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(className);
                if (type != null)
                    return type;
            }
            return null;
        }

        static int ArrayLength(Component comp, FieldInfo f)
        {
            int n;
            PrefabClasses(comp);
            return lengthCache[comp.GetType().Name].TryGetValue(f.Name, out n) ? n : DefaultArrayLength;
        }

        /// <summary>The child classes the class's prefab file names (its array lengths are read
        /// with them).</summary>
        static Dictionary<string, string> PrefabClasses(Component comp)
        {
            string className = comp.GetType().Name;
            Dictionary<string, string> classes;
            if (!classCache.TryGetValue(className, out classes))
            {
                Dictionary<string, int> lengths = new Dictionary<string, int>();
                classes = new Dictionary<string, string>();
                string path = Path.Combine(Resources.RootPath, "Prefabs", className + ".json");
                if (File.Exists(path))
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                            if (p.Value.ValueKind == JsonValueKind.String)
                                classes[p.Name] = p.Value.GetString();
                            else
                                lengths[p.Name] = p.Value.GetInt32();
                }
                lengthCache[className] = lengths;
                classCache[className] = classes;
            }
            return classes;
        }
    }
}
