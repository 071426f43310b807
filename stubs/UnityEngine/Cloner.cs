// Stand-in for the Unity engine: Instantiate's deep copy (objects, children, components and their serialized fields).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null) return CloneAsset(original);

            var map = new Dictionary<Object, Object>();
            var copy = CopyHierarchy(go, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            if (parent != null) copy.transform.SetParent(parent, false);
            else { copy.transform.position = go.transform.position; copy.transform.rotation = go.transform.rotation; }
            if (parent == null || parent.gameObject.m_IsLive) copy.MakeLive();
            return map[original];
        }

        // Assets (materials, textures, scriptable objects...) copy field by field.
        static Object CloneAsset(Object original)
        {
            // Unity's Instantiate of an asset copies its serialized fields. This copies every
            // instance field of the class chain, private and [NonSerialized] ones too, onto an
            // object whose constructor never ran. References to other objects stay shared.
            var copy = (Object)FormatterServices.GetUninitializedObject(original.GetType());
            for (var t = original.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(copy, CopyValue(f.GetValue(original), null, 0));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var dst = new GameObject(src.name, false) { layer = src.layer, tag = src.tag };
            dst.m_ActiveSelf = src.m_ActiveSelf;
            dst.m_Blank = src.m_Blank;
            map[src] = dst;
            dst.m_Copying = true;
            foreach (var c in src.m_Components)
            {
                Component d;
                if (c is Transform) { d = c is RectTransform ? dst.AddComponentPassive(c.GetType()) : dst.transform; }
                else d = dst.AddComponentPassive(c.GetType());
                if (d is Behaviour b) b.m_Enabled = ((Behaviour)c).m_Enabled;
                map[c] = d;
            }
            dst.m_Copying = false;
            dst.transform.CopyLocal(src.transform);
            if (src.transform is RectTransform srt) CopyFields(srt, dst.transform, map);
            foreach (var child in src.transform.m_Children)
            {
                var cc = CopyHierarchy(child.gameObject, map);
                cc.transform.m_Parent = dst.transform;
                dst.transform.m_Children.Add(cc.transform);
            }
            return dst;
        }

        // Serialized fields: public or [SerializeField], not [NonSerialized]; the engine's own components copy all their state.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized) continue;
                    if (t.Assembly == typeof(Object).Assembly) { yield return f; continue; }
                    if (f.IsInitOnly || !IsSerializable(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
        }

        internal static bool IsSerializable(Type t)
        {
            // Only the element type is checked, so jagged arrays and lists of lists pass as
            // serializable and are copied here. Unity's serializer skips such nested collections,
            // so they would not carry over to a Unity clone.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.Assembly == typeof(Object).Assembly) return !t.IsInterface && !typeof(Delegate).IsAssignableFrom(t);
            return !t.IsAbstract && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && t.Namespace?.StartsWith("System") != true;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = f.GetValue(src);
                // As deserialization does, a null string, collection or serializable class comes out empty.
                if (v == null && !typeof(Object).IsAssignableFrom(f.FieldType) && f.DeclaringType.Assembly != typeof(Object).Assembly) v = EmptyValue(f.FieldType);
                f.SetValue(dst, CopyValue(v, map, 0));
            }
        }

        internal static object EmptyValue(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsClass && !t.IsAbstract && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                return Activator.CreateInstance(t, true);
            return null;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map != null && map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var arr = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) arr.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                    return arr;
            }
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 7) return v;
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsGenericType && type.Namespace?.StartsWith("System") != true)
            {
                // A fresh instance (its own defaults), with the serialized fields copied.
                var copy = type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                    ? (type.IsValueType ? v : FormatterServices.GetUninitializedObject(type))
                    : Activator.CreateInstance(type, true);
                foreach (var f in SerializedFields(type))
                    f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            return v;
        }
    }
}
