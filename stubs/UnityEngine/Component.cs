// Stand-in for the Unity engine's Component, Behaviour and MonoBehaviour: the link to the
// GameObject, `enabled` with OnEnable/OnDisable once per change, Invoke/CancelInvoke by name and
// coroutines, all driven by the stand-in's frame loop (UnityEngine.StandIn.Engine).
using System;
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Component keeps no state but mGameObject: name falls back to this object's own name when no
    /// game object is linked, transform gives null then, and the other Component members call
    /// through mGameObject directly; Behaviour notifies Engine only when enabled actually changes;
    /// MonoBehaviour passes Invoke and coroutine work to Engine by owner.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject mGameObject;

        public GameObject gameObject => mGameObject;
        public Transform transform => mGameObject?.transform;

        public override string name
        {
            get { return mGameObject != null ? mGameObject.name : base.name; }
            set { if (mGameObject != null) mGameObject.name = value; else base.name = value; }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public bool CompareTag(string value) => mGameObject.CompareTag(value);

        public T GetComponent<T>() => mGameObject.GetComponent<T>();
        public Component GetComponent(Type type) => mGameObject.GetComponent(type);
        public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
        public T GetComponentInChildren<T>() => mGameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => mGameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => mGameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => mGameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => mGameObject.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => mGameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => mGameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => mGameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => mGameObject.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => mGameObject.SendMessage(methodName, value, options);
        public void BroadcastMessage(string methodName) => mGameObject.BroadcastMessage(methodName);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => mGameObject.BroadcastMessage(methodName, options);
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options) => mGameObject.BroadcastMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        bool mEnabled = true;

        public bool enabled
        {
            get { return mEnabled; }
            set
            {
                if (mEnabled == value) return;
                mEnabled = value;
                Engine.EnabledChanged(this);
            }
        }

        public bool isActiveAndEnabled => mEnabled && mGameObject != null && mGameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // the frame loop's bookkeeping, never copied by Instantiate
        [NonSerialized] internal bool mAwoken;
        [NonSerialized] internal bool mStarted;
        [NonSerialized] internal bool mLive;

        public bool useGUILayout { get; set; } = true;

        #region Invoke

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => Engine.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);

        public bool IsInvoking() => Engine.IsInvoking(this, null);

        public bool IsInvoking(string methodName) => Engine.IsInvoking(this, methodName);

        #endregion

        #region Coroutines

        /// <summary>
        /// Coroutines start only from an IEnumerator in this stub, unlike Unity, which also starts
        /// and stops them by method name.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(routine);

        public void StopCoroutine(IEnumerator routine) => Engine.StopCoroutine(this, routine);

        public void StopAllCoroutines() => Engine.StopAllCoroutines(this);

        #endregion

        public static void print(object message) => Debug.Log(message);
    }
}
