// Stand-in for the engine's Instantiate: clones a hierarchy, copies serialized fields and points references inside it at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldPositionStays)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is ScriptableObject so)
            {
                var copy = (ScriptableObject)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                copy.name = so.name + "(Clone)";
                return copy;
            }
            if (!(original is GameObject) && !(original is Component))
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject root = CreateCopies(source, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map);
            Transform rt = root.transform;
            if (position.HasValue)
            {
                if (parent != null) rt.SetParent(parent, false);
                rt.position = position.Value; rt.rotation = rotation.Value;
            }
            else if (parent != null)
            {
                if (worldPositionStays)
                {
                    rt.SetParent(parent, true);
                }
                else rt.SetParent(parent, false);
            }
            if (root.activeInHierarchy) Engine.ActivationChanged(root, true);
            return map[original];
        }

        static GameObject CreateCopies(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, source.transform.GetType() == typeof(Transform) ? new Type[0] : new[] { source.transform.GetType() }) { layer = source.layer, tag = source.tag, isStatic = source.isStatic };
            go.activeSelfField = source.activeSelfField;
            map[source] = go;
            Transform st = source.transform, t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            CopyFields(st, t, map, true);
            map[st] = t;
            foreach (Component c in source.components.Skip(1))
                if (!c.destroyed) map[c] = go.AddComponentInternal(c.GetType());
            foreach (Transform child in st.children)
            {
                GameObject cc = CreateCopies(child.gameObject, map);
                cc.transform.parentField = t;
                t.children.Add(cc.transform);
            }
            return go;
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] f)) return f;
            var list = new List<FieldInfo>();
            for (Type k = type; k != null && k != typeof(Object) && k != typeof(object); k = k.BaseType)
            {
                // An event's whole state is copied here, runtime listeners included, with their
                // targets moved to the copies; Unity's Instantiate copies only persistent
                // listeners, so one added with AddListener stays on the original alone.
                bool all = typeof(Events.UnityEventBase).IsAssignableFrom(k);
                foreach (FieldInfo fi in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Every auto-property backing field is skipped, including one marked [field:
                    // SerializeField], which Unity does serialize.
                    if (!all && (fi.IsInitOnly || fi.IsNotSerialized || fi.Name.Contains("k__BackingField"))) continue;
                    // Delegate-typed fields are copied too, and retargeted at the copies, whereas
                    // Unity serializes no delegates and leaves them out of the copy.
                    if (all || fi.IsPublic || fi.IsDefined(typeof(SerializeField), true) || fi.IsDefined(typeof(SerializeReference), true) || fi.FieldType.IsSubclassOf(typeof(Delegate)) || typeof(Events.UnityEventBase).IsAssignableFrom(fi.FieldType)) list.Add(fi);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool skipTransform = false)
        {
            foreach (FieldInfo fi in SerializedFields(from.GetType()))
            {
                if (skipTransform && fi.DeclaringType == typeof(Transform)) continue;
                fi.SetValue(to, CopyValue(fi.GetValue(from), map, 0));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || depth > 12) return v;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out Object m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate d) return Retarget(d, map);
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) copy.Add(CopyValue(e, map, depth + 1));
                return copy;
            }
            if (t.IsValueType)
            {
                if (t.Namespace == "UnityEngine" || !t.IsDefined(typeof(SerializableAttribute), false)) return v;
                CopyFields(v, v, map); // v is a fresh box of the struct: its reference fields are copied in place
                return v;
            }
            if (t.IsDefined(typeof(SerializableAttribute), true) || typeof(Events.UnityEventBase).IsAssignableFrom(t))
            {
                // Built as the value's runtime type; for a plain field Unity serializes by the
                // declared type, so there a subclass instance comes back as the field's type.
                object copy = Activator.CreateInstance(t, true);
                CopyFields(v, copy, map);
                return copy;
            }
            // Any other class value, a Dictionary for one, ends up shared by original and copy
            // here; Unity does not serialize such a field, so its copy keeps what its own
            // initializer gives.
            return v;
        }

        /// <summary>What the engine's deserialization leaves in serialized fields: no null arrays, lists, strings, events or serializable classes.</summary>
        internal static void Defaults(object target, int depth = 0)
        {
            if (depth > 6 || target.GetType().Assembly == typeof(Cloner).Assembly) return;
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || f.FieldType.IsSubclassOf(typeof(Delegate))) continue;
                Type t = f.FieldType;
                object v = null;
                if (t == typeof(string)) v = "";
                else if (t.IsArray && t.GetArrayRank() == 1) v = Array.CreateInstance(t.GetElementType(), 0);
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(t);
                else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass && !t.IsAbstract && (t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t)) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    v = Activator.CreateInstance(t);
                    Defaults(v, depth + 1);
                }
                if (v != null) f.SetValue(target, v);
            }
        }

        static Delegate Retarget(Delegate d, Dictionary<Object, Object> map)
        {
            Delegate result = null;
            foreach (Delegate part in d.GetInvocationList())
            {
                Delegate n = part;
                if (part.Target is Object o && map.TryGetValue(o, out Object m))
                    n = Delegate.CreateDelegate(part.GetType(), m, part.Method);
                else if (part.Target != null && part.Target.GetType().IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))
                {
                    // A listener closing over objects of the hierarchy (a call with an argument) gets a closure over the copies.
                    object closure = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(part.Target, null);
                    foreach (FieldInfo f in closure.GetType().GetFields())
                        if (f.GetValue(closure) is Object co && map.TryGetValue(co, out Object cm)) f.SetValue(closure, cm);
                    n = Delegate.CreateDelegate(part.GetType(), closure, part.Method);
                }
                result = Delegate.Combine(result, n);
            }
            return result;
        }
    }
}
