// Stand-in for Unity's Instantiate: a deep copy of a GameObject's hierarchy with its components and
// their serialized fields (public or [SerializeField], lists and arrays; a [Serializable] class value
// is shared with the original, as no copied script has one).
// References to objects inside the copied hierarchy, and click listeners whose target is inside it,
// point at the copies; references outside it (assets, scene objects) stay.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The copy keeps the original's activeSelf; its position, rotation and parent are set
        /// before its Awake.
        /// </summary>
        internal static T Instantiate<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (source == null && original is Component component)
            {
                source = component.gameObject;
            }
            if (source == null)
            {
                // Unity can also instantiate other objects such as ScriptableObjects or materials;
                // this stub throws for anything that is neither a GameObject nor a component.
                throw new NotSupportedException("Only GameObjects and components are instantiated here.");
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map);
                }
            }
            Transform t = copy.transform;
            if (parent != null)
            {
                t.parentField = parent;
                parent.children.Add(t);
            }
            if (position.HasValue)
            {
                t.position = position.Value;
                t.rotation = rotation.Value;
            }
            else if (parent == null)
            {
                t.position = source.transform.position;
                t.rotation = source.transform.rotation;
            }
            World.RefreshActive(copy);
            return original is GameObject ? (T)(object)copy : (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeSelfField = source.activeSelfField;
            Transform from = source.transform, to = copy.transform;
            to.localPositionField = from.localPositionField;
            to.localRotationField = from.localRotationField;
            to.localScaleField = from.localScaleField;
            map[source] = copy;
            map[from] = to;
            foreach (var c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var made = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.AddCreated(made);
                map[c] = made;
            }
            foreach (var child in from.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentField = to;
                to.children.Add(childCopy.transform);
            }
            return copy;
        }

        static bool IsEngine(Type type)
        {
            return type.Assembly == typeof(Object).Assembly;
        }

        // The engine's own components keep all their state; scripts keep their serialized fields.
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (var type = from.GetType(); type != null && type != typeof(Component) && type != typeof(object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(Fields))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly)
                    {
                        continue;
                    }
                    if (!IsEngine(type) && !(IsSerialized(field) && IsSerializable(field.FieldType)))
                    {
                        continue;
                    }
                    field.SetValue(to, CopyValue(field.GetValue(from), map));
                }
            }
        }

        static bool IsSerialized(FieldInfo field)
        {
            return field.IsPublic || field.IsDefined(typeof(SerializeField), false);
        }

        static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializable(type.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(type) || type.IsInterface || type.IsAbstract || IsSystem(type))
            {
                return false;
            }
            return (type.IsValueType && IsEngine(type)) || type.IsDefined(typeof(SerializableAttribute), false);
        }

        static bool IsSystem(Type type)
        {
            return type.Namespace != null && type.Namespace.StartsWith("System", StringComparison.Ordinal);
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }
            if (value is Object o)
            {
                return map.TryGetValue(o, out var mapped) ? mapped : o;
            }
            Type type = value.GetType();
            if (type.IsValueType || value is string)
            {
                return value;
            }
            if (value is UnityEvent e)
            {
                return CopyEvent(e, map);
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            // Anything else (such as an animator's clip table) is shared with the original.
            return value;
        }

        static UnityEvent CopyEvent(UnityEvent e, Dictionary<object, object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(e.GetType(), true);
            copy.listeners.Clear();
            // Every listener in the list is copied and retargeted when its target lies in the
            // copied tree. Unity copies only persistent listeners, the ones set in the inspector,
            // and not those added at runtime with AddListener.
            foreach (var listener in e.listeners)
            {
                foreach (UnityAction call in listener.GetInvocationList())
                {
                    if (call.Target != null && map.TryGetValue(call.Target, out var target))
                    {
                        copy.listeners.Add((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method));
                    }
                    else
                    {
                        copy.listeners.Add(call);
                    }
                }
            }
            return copy;
        }
    }
}
