// Stand-in for the engine's serializer as far as the game relies on it: serialized fields left
// empty get their empty value (events, lists, arrays, strings), and Instantiate copies a hierarchy
// with references inside it re-pointed to the copies. Written for this project; not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    static class Serialization
    {
        internal static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Fields | BindingFlags.DeclaredOnly)) yield return f;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) return false;
            if (f.DeclaringType.Assembly == EngineAssembly) return true;
            // A private field marked SerializeField counts as not serialized in this stub, unlike
            // Unity, which serializes it; here only public fields, or ones carrying an attribute
            // named OdinSerializeAttribute, pass.
            return f.IsPublic || f.GetCustomAttributes(true).Any(a => a.GetType().Name == "OdinSerializeAttribute");
        }

        /// <summary>Gives the game's empty serialized fields the value the serializer would.</summary>
        internal static void FillDefaults(object target)
        {
            foreach (FieldInfo f in AllFields(target.GetType()))
            {
                if (f.DeclaringType.Assembly == EngineAssembly || !IsSerialized(f) || f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                // A null field of a custom Serializable class stays null in this stub, whereas
                // Unity's serializer gives it a new instance.
                if (typeof(UnityEventBase).IsAssignableFrom(t) && !t.IsAbstract) f.SetValue(target, Activator.CreateInstance(t));
                else if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(target, Activator.CreateInstance(t));
            }
        }
    }

    static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (original is GameObject go) return CloneGameObject(go);
            if (original is Component c) return ((GameObject)CloneGameObject(c.gameObject)).components[c.gameObject.components.IndexOf(c)];
            Object asset = original.CloneAsset();
            asset.name = original.name + "(Clone)";
            return asset;
        }

        static Object CloneGameObject(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            bool wasLoading = Engine.Loading;
            Engine.Loading = true;
            GameObject copy;
            try
            {
                copy = CopyTree(original, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
                copy.name = original.name + "(Clone)";
            }
            finally { Engine.Loading = wasLoading; }
            if (copy.activeInHierarchy && !Engine.Loading) Engine.ActivateTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name);
            map[original] = copy;
            map[original.transform] = copy.transform;
            var rt = (RectTransform)original.transform;
            var crt = (RectTransform)copy.transform;
            // Only size and local position are copied here; Unity's Instantiate also copies
            // rotation, scale and the rest of the RectTransform.
            crt.sizeDelta = rt.sizeDelta;
            crt.localPosition = rt.localPosition;
            if (!original.activeSelf) copy.SetActive(false);
            foreach (Component c in original.components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AttachClone(cc);
                map[c] = cc;
                if (c is Behaviour b && !b.enabled) ((Behaviour)cc).enabled = false;
            }
            foreach (Transform child in original.transform.children.ToList())
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Serialization.AllFields(src.GetType()))
            {
                if (!Serialization.IsSerialized(f)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
            // The clone gets a new empty event, so listeners set up in the editor are dropped,
            // unlike Unity, which copies an event's persistent listeners.
            if (value is UnityEventBase) return Activator.CreateInstance(t);
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IDictionary dict && t.IsGenericType)
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) copy[e.Key] = CopyValue(e.Value, map);
                return copy;
            }
            if (value is IList list && t.IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            if (t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = t.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                foreach (FieldInfo f in Serialization.AllFields(t))
                    if (!f.IsNotSerialized && !f.IsLiteral) f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
