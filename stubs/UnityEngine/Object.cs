// Stand-in for the Unity engine's Object: names, identity, Unity's == on destroyed objects,
// Destroy at the end of the frame, Instantiate (a deep clone of the tree with its components'
// serialized fields, references into the tree pointing into the clone) and FindObject(s)OfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        static int sNextId;

        [NonSerialized] internal int mInstanceId = ++sNextId;
        [NonSerialized] internal bool mDestroyed;
        [NonSerialized] string mName = "";

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public int GetInstanceID() => mInstanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.mDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && IsNull(this));
        public override int GetHashCode() => mInstanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        #region Destroy

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        /// <summary>Removes the object at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            if (t > 0f)
                Engine.Schedule(t, () => Destroy(obj, 0f));
            else
                Engine.QueueDestroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj)) Engine.DestroyNow(obj);
        }

        /// <summary>
        /// The body is empty, so the target is not marked in any way. In Unity, the target is kept
        /// alive when a new scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type) => Engine.FindObjects(type, false).ToArray();

        #endregion

        #region Instantiate

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, null);

        public static Object Instantiate(Object original) => Clone(original, null, null);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Clone(original, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, position, rotation);

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            T copy = (T)Clone(original, null, null, parent);
            return copy;
        }

        static Object Clone(Object original, Vector3? position, Quaternion? rotation, Transform parent = null)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");

            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // an asset: a shallow copy keeps its data
                Object asset = (Object)original.MemberwiseClone();
                // Reference-type fields, such as lists and arrays, stay shared between the copy
                // and the original. When Unity instantiates a ScriptableObject, it copies the
                // serialized data into the new instance.
                asset.mInstanceId = ++sNextId;
                asset.mDestroyed = false;
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform))
                    CopyFields(from, (Component)pair.Value, map);

            copy.name = source.name + "(Clone)";
            if (parent != null)
                copy.transform.SetParent(parent, false);
            if (position.HasValue) copy.transform.position = position.Value;
            if (rotation.HasValue) copy.transform.rotation = rotation.Value;

            copy.mActiveSelf = source.mActiveSelf;
            if (copy.activeInHierarchy)
                Engine.Activate(copy);

            return original is GameObject ? (Object)copy : map[original];
        }

        /// <summary>Copies the objects and components of a tree, inactive and without messages.</summary>
        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            copy.mActiveSelf = false;
            copy.layer = source.layer;
            copy.tag = source.tag;
            map[source] = copy;

            if (source.transform is RectTransform rect)
            {
                copy.ReplaceTransform(new RectTransform());
                var copyRect = (RectTransform)copy.transform;
                copyRect.anchoredPosition = rect.anchoredPosition;
                copyRect.sizeDelta = rect.sizeDelta;
            }
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            map[source.transform] = copy.transform;

            foreach (Component component in source.mComponents)
            {
                if (component is Transform) continue;
                Component made = copy.AttachComponent(component.GetType());
                map[component] = made;
            }

            foreach (Transform child in source.transform.Children.ToList())
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.mActiveSelf = child.gameObject.mActiveSelf;
                childCopy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        /// <summary>
        /// Copies what the engine serializes: the engine's own component state, and the public or
        /// [SerializeField] fields of scripts whose types the engine can serialize.
        /// </summary>
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type type = from.GetType(); type != null && type != typeof(Component) && type != typeof(Object); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engineType)
                    {
                        bool serialized = field.IsPublic || field.IsDefined(typeof(SerializeField), false);
                        if (!serialized || !IsSerializable(field.FieldType)) continue;
                    }
                    field.SetValue(to, CopyValue(field.GetValue(from), map, engineType));
                }
            }
        }

        static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(type.GetGenericArguments()[0]);
            if (type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type)) return false;
            if (type.IsGenericType) return false;
            return type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == typeof(Object).Assembly && !type.IsClass;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, bool engineType)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object obj:
                    return map.TryGetValue(obj, out Object mapped) ? mapped : obj;
                case string _:
                    return value;
                case Array array:
                    {
                        var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                        for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, engineType), i);
                        return copy;
                    }
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    {
                        var copy = (IList)Activator.CreateInstance(value.GetType());
                        foreach (object item in list) copy.Add(CopyValue(item, map, engineType));
                        return copy;
                    }
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || engineType && !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            if (!type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass) return value;

            // a [Serializable] class or struct: copied field by field
            object result = type.IsValueType ? value : Activator.CreateInstance(type, true);
            if (type.IsValueType && type.Assembly == typeof(Object).Assembly) return value;
            foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                field.SetValue(result, CopyValue(field.GetValue(value), map, false));
            }
            return result;
        }

        #endregion
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }
}
