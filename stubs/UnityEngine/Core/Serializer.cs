// Stand-in for Unity's serializer (internal): saved fields, filling nulls, copies for Instantiate, fields set by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Serializer
    {
        // Unity stops at about this depth for [Serializable] classes that contain themselves.
        private const int MaxDepth = 10;

        private static readonly Assembly EngineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// The fields Unity would save: public or [SerializeField], not static, readonly or [NonSerialized], of a
        /// type Unity can save. The stand-in's own data types (AnimationCurve, Gradient, UnityEvent, ...) save all
        /// their fields but [NonSerialized] ones, as their native parts do in Unity. Delegates are never saved.
        /// </summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var cached))
            {
                return cached;
            }
            var list = new List<FieldInfo>();
            const BindingFlags Flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public |
                BindingFlags.NonPublic;
            for (var t = type; t != null && !IsCoreBase(t); t = t.BaseType)
            {
                foreach (var field in t.GetFields(Flags))
                {
                    if (IsSaved(field))
                    {
                        list.Add(field);
                    }
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        private static bool IsCoreBase(Type t)
        {
            return t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) ||
                t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
        }

        private static bool IsSaved(FieldInfo field)
        {
            if (field.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(field.FieldType))
            {
                return false;
            }
            var owner = field.DeclaringType;
            if (owner.Assembly == EngineAssembly && !typeof(Object).IsAssignableFrom(owner))
            {
                return true;
            }
            if (field.IsInitOnly || (!field.IsPublic && !field.IsDefined(typeof(SerializeField), false)))
            {
                return false;
            }
            return IsSavedType(field.FieldType, false);
        }

        private static bool IsSavedType(Type t, bool inCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return !inCollection && t.GetArrayRank() == 1 && IsSavedType(t.GetElementType(), true);
            }
            if (IsList(t))
            {
                return !inCollection && IsSavedType(t.GetGenericArguments()[0], true);
            }
            if (t.IsAbstract || t.IsInterface || t.IsPointer || typeof(Delegate).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.Assembly == EngineAssembly)
            {
                return true;
            }
            return !IsSystemType(t) && t.IsDefined(typeof(SerializableAttribute), false);
        }

        private static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        private static bool IsSystemType(Type t)
        {
            return t.Assembly == typeof(object).Assembly || (t.Namespace != null && t.Namespace.StartsWith("System"));
        }

        /// <summary>A new instance with its constructor defaults (or a blank one when it has no parameterless constructor).</summary>
        internal static object CreateBlank(Type type)
        {
            if (type.IsValueType)
            {
                return Activator.CreateInstance(type);
            }
            var ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null,
                Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        // ---- Filling nulls ----

        /// <summary>Fills null saved fields: arrays and Lists empty, strings "", [Serializable] classes new; Objects stay null.</summary>
        internal static void FillNulls(object target)
        {
            FillFields(target, 0);
        }

        private static void FillFields(object target, int depth)
        {
            foreach (var field in Fields(target.GetType()))
            {
                field.SetValue(target, Fill(field.GetValue(target), field.FieldType, depth + 1));
            }
        }

        private static object Fill(object value, Type type, int depth)
        {
            if (value == null)
            {
                return MakeDefault(type, depth);
            }
            var t = value.GetType();
            if (value is Object || value is string || t.IsPrimitive || t.IsEnum || depth > MaxDepth)
            {
                return value;
            }
            if (value is Array array)
            {
                var element = t.GetElementType();
                for (var i = 0; i < array.Length; i++)
                {
                    array.SetValue(Fill(array.GetValue(i), element, depth + 1), i);
                }
                return value;
            }
            if (IsList(t))
            {
                var list = (IList)value;
                var element = t.GetGenericArguments()[0];
                for (var i = 0; i < list.Count; i++)
                {
                    list[i] = Fill(list[i], element, depth + 1);
                }
                return value;
            }
            // The stand-in's data types set themselves up; system types are not Unity's to fill.
            if (t.Assembly == EngineAssembly || IsSystemType(t))
            {
                return value;
            }
            FillFields(value, depth);
            return value;
        }

        private static object MakeDefault(Type type, int depth)
        {
            if (depth > MaxDepth)
            {
                return null;
            }
            if (type == typeof(string))
            {
                return "";
            }
            if (type.IsArray)
            {
                return Array.CreateInstance(type.GetElementType(), 0);
            }
            if (IsList(type))
            {
                return Activator.CreateInstance(type);
            }
            if (type.IsValueType || typeof(Object).IsAssignableFrom(type) || !IsSavedType(type, false))
            {
                return null;
            }
            return Fill(CreateBlank(type), type, depth);
        }

        // ---- Copying ----

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (var field in Fields(source.GetType()))
            {
                field.SetValue(target, Copy(field.GetValue(source), map, depth + 1));
            }
        }

        /// <summary>A deep copy of a saved value; Objects inside the copied hierarchy are swapped for their copies.</summary>
        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null || value is Delegate)
            {
                return null;
            }
            if (value is Object obj)
            {
                return map != null && map.TryGetValue(obj, out var mapped) ? mapped : obj;
            }
            var t = value.GetType();
            if (value is string || t.IsPrimitive || t.IsEnum)
            {
                return value;
            }
            if (depth > MaxDepth)
            {
                return null;
            }
            if (value is Array array)
            {
                var copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (IsList(t))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)value)
                {
                    copy.Add(Copy(item, map, depth + 1));
                }
                return copy;
            }
            if ((t.IsValueType && t.Assembly == EngineAssembly) || IsSystemType(t))
            {
                return value;
            }
            var blank = CreateBlank(t);
            CopyFields(value, blank, map, depth);
            return blank;
        }

        /// <summary>
        /// Object.Instantiate: copies the whole hierarchy of a GameObject (or a component's GameObject) with every
        /// component's saved fields, then sends Awake and OnEnable to the live active copy.
        /// </summary>
        internal static Object Instantiate(Object original, Transform parent, (Vector3 Position, Quaternion Rotation)? placement)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject is null)
            {
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)CreateBlank(original.GetType());
                    CopyFields(original, copy, null, 0);
                    FillNulls(copy);
                }
                else
                {
                    copy = original.ShallowCopy();
                }
                copy.name = original.name + "(Clone)";
                return copy;
            }

            Object result = null;
            Engine.RunDeferred(() =>
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                var pairs = new List<(Component From, Component To)>();
                var root = CopyTree(sourceObject, map, pairs);
                root.name = sourceObject.name + "(Clone)";
                foreach (var (from, to) in pairs)
                {
                    CopyFields(from, to, map, 0);
                    if (from is Behaviour behaviour)
                    {
                        ((Behaviour)to).enabledField = behaviour.enabledField;
                    }
                }
                foreach (var (_, to) in pairs)
                {
                    FillNulls(to);
                }

                var t = root.transform;
                // With a parent, the copy keeps the original's local position, rotation and scale,
                // and placement is ignored. Unity's Instantiate given both a parent and a position
                // and rotation instead places the copy at that world position and rotation.
                if (parent != null)
                {
                    t.SetParent(parent, false);
                }
                else
                {
                    t.position = placement.HasValue ? placement.Value.Position : sourceObject.transform.position;
                    t.rotation = placement.HasValue ? placement.Value.Rotation : sourceObject.transform.rotation;
                }
                Engine.RefreshTree(root);
                result = map[original];
            });
            return result;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelfField = source.activeSelfField;
            map[source] = copy;
            foreach (var component in source.components)
            {
                if (component is Transform from)
                {
                    var to = from is RectTransform ? (Transform)copy.AddComponentRaw(typeof(RectTransform)) : copy.transform;
                    to.localPosition = from.localPosition;
                    to.localRotation = from.localRotation;
                    to.localScale = from.localScale;
                    if (from is RectTransform fromRect)
                    {
                        ((RectTransform)to).sizeDelta = fromRect.sizeDelta;
                    }
                    map[from] = to;
                }
                else
                {
                    var to = copy.AddComponentRaw(component.GetType());
                    map[component] = to;
                    pairs.Add((component, to));
                }
            }
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map, pairs).transform.AttachRaw(copy.transform);
            }
            return copy;
        }

        // ---- Setting fields by name (the host's saved scene) ----

        internal static void SetField(object target, string name, object value)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }
            foreach (var field in Fields(target.GetType()))
            {
                if (field.Name == name || field.Name == "<" + name + ">k__BackingField")
                {
                    field.SetValue(target, Fill(ConvertTo(value, field.FieldType), field.FieldType, 1));
                    return;
                }
            }
            throw new ArgumentException(target.GetType().Name + " has no serialized field '" + name + "'.");
        }

        internal static object NewSerialized(Type type, (string Name, object Value)[] fields)
        {
            var instance = CreateBlank(type);
            FillFields(instance, 0);
            foreach (var (name, value) in fields)
            {
                SetField(instance, name, value);
            }
            return instance;
        }

        private static object ConvertTo(object value, Type type)
        {
            if (value == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type.IsArray && value is IList items)
            {
                var element = type.GetElementType();
                var array = Array.CreateInstance(element, items.Count);
                for (var i = 0; i < items.Count; i++)
                {
                    array.SetValue(ConvertTo(items[i], element), i);
                }
                return array;
            }
            if (IsList(type) && value is IList entries)
            {
                var element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var entry in entries)
                {
                    list.Add(ConvertTo(entry, element));
                }
                return list;
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            var implicitOperator = FindImplicit(type, value.GetType(), type) ?? FindImplicit(value.GetType(), value.GetType(), type);
            if (implicitOperator != null)
            {
                return implicitOperator.Invoke(null, new[] { value });
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, value);
            }
            if (value is IConvertible && (type.IsPrimitive || type == typeof(string)))
            {
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            throw new ArgumentException("Cannot set a " + type.Name + " field from a " + value.GetType().Name + ".");
        }

        /// <summary>An implicit conversion declared on holder that takes a from and gives a to.</summary>
        private static MethodInfo FindImplicit(Type holder, Type from, Type to)
        {
            foreach (var method in holder.GetMethods(BindingFlags.Public | BindingFlags.Static))
            {
                var parameters = method.GetParameters();
                if (method.Name == "op_Implicit" && method.ReturnType == to && parameters.Length == 1 &&
                    parameters[0].ParameterType.IsAssignableFrom(from))
                {
                    return method;
                }
            }
            return null;
        }
    }
}
