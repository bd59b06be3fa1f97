// Stand-in for the Unity engine: Object.Instantiate. Copies a whole hierarchy with its components
// and their serialized fields; references inside the copy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original)
        {
            if (original is null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<GameObject> built = new List<GameObject>();
            GameObject copy = CopyTree(source, map, built);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToArray())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            Runtime.MakeLive(built);
            return original is GameObject ? copy : map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> built)
        {
            GameObject go = new GameObject(source.name, true) { tag = source.tag, activeSelfValue = source.activeSelf };
            built.Add(go);
            map[source] = go;
            if (source.transform.GetType() != typeof(Transform)) go.SetTransform((Transform)Activator.CreateInstance(source.transform.GetType(), true));
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            if (source.transform is RectTransform r) ((RectTransform)go.transform).sizeDelta = r.sizeDelta;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = go;
                go.components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in source.transform.children)
                CopyTree(child.gameObject, map, built).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>
        /// Engine components copy all their state; the game's scripts copy what Unity serializes:
        /// public fields and [SerializeField] ones.
        /// </summary>
        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            bool engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = from.GetType(); t != typeof(Component) && t != typeof(Behaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!engine && !Serialized(f)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsNotSerialized) return false;
            return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is UnityEventBase e) return e.CopyPersistent(map);
            if (value is Array a)
            {
                Array n = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map), i);
                return n;
            }
            // Dictionaries are copied entry by entry here, unlike Unity, which does not serialize
            // them, so a real clone's dictionary fields keep what its own constructor set.
            if (value is IDictionary dict)
            {
                IDictionary n = (IDictionary)Activator.CreateInstance(value.GetType());
                foreach (DictionaryEntry entry in dict) n[CopyValue(entry.Key, map)] = CopyValue(entry.Value, map);
                return n;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList n = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) n.Add(CopyValue(item, map));
                return n;
            }
            if (value.GetType().IsSerializable || value.GetType().Assembly == typeof(Object).Assembly)
            {
                object n = Activator.CreateInstance(value.GetType(), true);
                CopyFields(value, n, map);
                return n;
            }
            // Any other object is shared by reference with the original here. Unity instead does
            // not serialize fields of such types, leaving them at the clone's own initial values.
            return value;
        }
    }
}
