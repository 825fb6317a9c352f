// Stand-in for the Unity engine's GameObject: a named node of the scene with a Transform and
// components; activation with Awake/OnEnable/OnDisable, component lookups, Find and messages.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        Transform mTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components)
                AddComponent(type);
        }

        internal GameObject(string name, bool register)
        {
            this.name = name;
            mTransform = new Transform();
            mTransform.mGameObject = this;
            mComponents.Add(mTransform);
            Engine.Register(this);
            Engine.Register(mTransform);
        }

        public Transform transform => mTransform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer. Unity only accepts 0 to 31 and reports an error for other
        /// values.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is taken as a tag here. Unity throws when a tag that is not defined in the
        /// project's tag list is set.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => mActiveSelf;
        public bool activeInHierarchy =>
            mActiveSelf && !mDestroyed && (mTransform.parent == null || mTransform.parent.gameObject.activeInHierarchy);

        public bool CompareTag(string value) => tag == value;

        public void SetActive(bool value)
        {
            if (mActiveSelf == value) return;
            bool before = activeInHierarchy;
            mActiveSelf = value;
            bool after = activeInHierarchy;
            if (before == after) return;
            if (after) Engine.Activate(this);
            else Engine.Deactivate(this);
        }

        #region Components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform)) return mTransform;
            if (type == typeof(RectTransform))
            {
                if (!(mTransform is RectTransform)) ReplaceTransform(new RectTransform());
                return mTransform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type needed in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                    if (needed != null && GetComponent(needed) == null)
                        AddComponent(needed);

            Component component = AttachComponent(type);
            if (activeInHierarchy)
                Engine.Wake(component);
            return component;
        }

        /// <summary>Adds a component without any message.</summary>
        internal Component AttachComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.mGameObject = this;
            mComponents.Add(component);
            Engine.Register(component);
            return component;
        }

        internal void ReplaceTransform(Transform replacement)
        {
            Transform old = mTransform;
            replacement.mGameObject = this;
            replacement.localPosition = old.localPosition;
            replacement.localRotation = old.localRotation;
            replacement.localScale = old.localScale;
            Transform parent = old.parent;
            int index = parent != null ? old.GetSiblingIndex() : -1;
            foreach (Transform child in old.Children.ToList())
                child.SetParent(replacement, false);
            if (parent != null)
            {
                old.SetParent(null, false);
                replacement.SetParent(parent, false);
                replacement.SetSiblingIndex(index);
            }
            mComponents[mComponents.IndexOf(old)] = replacement;
            mTransform = replacement;
            old.mDestroyed = true;
            Engine.Register(replacement);
        }

        internal IEnumerable<Component> LiveComponents => mComponents.Where(c => !c.mDestroyed);

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) =>
            LiveComponents.FirstOrDefault(type.IsInstanceOfType);

        public Component GetComponent(string type) =>
            LiveComponents.FirstOrDefault(c => c.GetType().Name == type);

        public T[] GetComponents<T>() => LiveComponents.OfType<T>().ToArray();

        public Component[] GetComponents(Type type) => LiveComponents.Where(type.IsInstanceOfType).ToArray();

        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>(false).FirstOrDefault();

        public T GetComponentInChildren<T>(bool includeInactive) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        /// <summary>Depth first, this object first; inactive objects only when asked.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            result.AddRange(go.LiveComponents.OfType<T>());
            foreach (Transform child in go.transform.Children.ToList())
                Collect(child.gameObject, includeInactive, result);
        }

        /// <summary>
        /// Inactive objects in the parent chain are searched too, unlike Unity, whose
        /// GetComponentInParent skips inactive objects unless includeInactive is true, as
        /// GetComponentsInParent here does.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null && !found.Equals(null)) return found;
            }
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = mTransform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    result.AddRange(t.gameObject.GetComponents<T>());
            return result.ToArray();
        }

        #endregion

        #region Messages

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

        /// <summary>Calls the method on every script of this object.</summary>
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            // Scripts get the message even when the object is inactive or the script never got
            // Awake. Unity sends no messages to inactive objects.
            foreach (Component component in LiveComponents.ToList())
                if (component is MonoBehaviour script)
                    received |= Engine.Send(script, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);

        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

        public void BroadcastMessage(string methodName, object value) => BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver);

        /// <summary>Calls the method on every script of this object and its active children.</summary>
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (MonoBehaviour script in GetComponentsInChildren<MonoBehaviour>(false))
                received |= Engine.Send(script, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        #endregion

        #region Find

        /// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject go in Engine.AllObjects())
            {
                if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = path.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == path[i];
                }
                if (match && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        /// <summary>
        /// A tag that no object carries gives null here, and so does one that was never defined.
        /// Unity throws a UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) =>
            Engine.AllObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.AllObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();

        #endregion
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }
}
