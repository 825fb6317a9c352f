// The stand-in's frame loop and host API: what the Unity player does around the game's scripts.
// Only the player and the tests call this class; the game's code sees Unity's API alone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        #region Scene

        static List<GameObject> sObjects = new List<GameObject>();
        static List<Component> sComponents = new List<Component>();
        static List<Object> sToDestroy = new List<Object>();

        internal static void Register(GameObject go) => sObjects.Add(go);

        internal static void Register(Component component) => sComponents.Add(component);

        internal static IEnumerable<GameObject> AllObjects() => sObjects.Where(go => !go.mDestroyed).ToList();

        /// <summary>Every live component of the given type, in creation order.</summary>
        public static IEnumerable<T> Components<T>(bool includeInactive = false) =>
            sComponents.Where(c => !c.mDestroyed && c.mGameObject != null && (includeInactive || c.mGameObject.activeInHierarchy))
                .OfType<T>().ToList();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject))
                return AllObjects().Where(go => includeInactive || go.activeInHierarchy).ToList();
            return Components<Component>(includeInactive).Where(type.IsInstanceOfType).ToList();
        }

        #endregion

        #region Activation

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component component in go.mComponents.ToList())
                if (!component.mDestroyed && go.activeInHierarchy)
                    Wake(component);
            foreach (Transform child in go.transform.Children.ToList())
                if (child.gameObject.mActiveSelf)
                    Activate(child.gameObject);
        }

        /// <summary>Awake once, then OnEnable when the script is enabled.</summary>
        internal static void Wake(Component component)
        {
            if (component is Animator animator && animator.enabled) AnimationEvents.Enabled(animator);
            if (!(component is MonoBehaviour script)) return;
            if (!script.mAwoken)
            {
                script.mAwoken = true;
                Call(script, "Awake");
            }
            EnableIfLive(script);
        }

        static void EnableIfLive(MonoBehaviour script)
        {
            if (script.mLive || script.mDestroyed || !script.enabled || !script.gameObject.activeInHierarchy) return;
            script.mLive = true;
            Call(script, "OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component component in go.mComponents.ToList())
            {
                if (!(component is MonoBehaviour script)) continue;
                if (script.mLive)
                {
                    script.mLive = false;
                    Call(script, "OnDisable");
                }
                StopAllCoroutines(script);
            }
            foreach (Transform child in go.transform.Children.ToList())
                if (child.gameObject.mActiveSelf)
                    Deactivate(child.gameObject);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (behaviour is Animator animator && animator.enabled && animator.gameObject.activeInHierarchy) AnimationEvents.Enabled(animator);
            if (!(behaviour is MonoBehaviour script) || !script.mAwoken) return;
            if (script.enabled)
                EnableIfLive(script);
            else if (script.mLive)
            {
                script.mLive = false;
                Call(script, "OnDisable");
            }
        }

        #endregion

        #region Destroy

        internal static void QueueDestroy(Object obj)
        {
            if (!sToDestroy.Contains(obj)) sToDestroy.Add(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.mDestroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                go.transform.SetParentSilently(null);
                DestroyTree(go);
            }
            else if (obj is Component component)
            {
                // Destroying a Transform is silently ignored here, while Unity refuses and logs an
                // error that tells the caller to destroy the GameObject instead.
                if (component is Transform) return;
                if (component is MonoBehaviour script && script.mLive)
                {
                    script.mLive = false;
                    Call(script, "OnDisable");
                }
                DestroyComponent(component);
                component.mGameObject?.mComponents.Remove(component);
            }
            else
            {
                obj.mDestroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.transform.Children.ToList())
                DestroyTree(child.gameObject);
            foreach (Component component in go.mComponents.ToList())
                DestroyComponent(component);
            go.mDestroyed = true;
            sObjects.Remove(go);
        }

        static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour script)
            {
                if (script.mAwoken) Call(script, "OnDestroy");
                CancelInvoke(script, null);
                StopAllCoroutines(script);
            }
            component.mDestroyed = true;
            sComponents.Remove(component);
        }

        static void SetParentSilently(this Transform transform, Transform parent)
        {
            if (transform.parent == null) return;
            transform.parent.Children.Remove(transform);
            typeof(Transform).GetField("mParent", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(transform, null);
        }

        #endregion

        #region Messages

        static Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived method of that name, whatever its access.</summary>
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (sMethods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    .OrderBy(m => m.GetParameters().Length)
                    .FirstOrDefault();
            sMethods[(type, name)] = found;
            return found;
        }

        /// <summary>Sends an engine message; an IEnumerator result runs as a coroutine.</summary>
        public static bool Call(MonoBehaviour script, string name, params object[] args)
        {
            MethodInfo method = FindMethod(script.GetType(), name);
            if (method == null) return false;
            ParameterInfo[] parameters = method.GetParameters();
            object[] actual = parameters.Length == 0 ? null : new[] { args.Length > 0 ? args[0] : DefaultOf(parameters[0].ParameterType) };
            try
            {
                object result = method.Invoke(script, actual);
                if (result is IEnumerator routine) StartCoroutine(script, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        static object DefaultOf(Type type) => type.IsValueType ? Activator.CreateInstance(type) : null;

        internal static bool Send(MonoBehaviour script, string name, object value) =>
            value == null ? Call(script, name) : Call(script, name, value);

        /// <summary>Sends a message to every live script of the object.</summary>
        public static void SendToObject(GameObject go, string name, object arg) => SendToObject(go, name, arg, false);

        /// <summary>With includeDisabled, disabled scripts get it too, as physics messages do in Unity.</summary>
        public static void SendToObject(GameObject go, string name, object arg, bool includeDisabled)
        {
            foreach (Component component in go.mComponents.ToList())
                if (component is MonoBehaviour script && !script.mDestroyed && (script.mLive || includeDisabled && script.mAwoken))
                    Call(script, name, arg);
        }

        static void Broadcast(string name, params object[] args)
        {
            foreach (MonoBehaviour script in Components<MonoBehaviour>())
                if (script.mLive && !script.mDestroyed)
                    Call(script, name, args);
        }

        #endregion

        #region Invoke and timed actions

        class Timed
        {
            public MonoBehaviour Target;
            public string Method;
            public Action Action;
            public float Time;
            public float Repeat;
            public long Order;
        }

        static List<Timed> sTimed = new List<Timed>();
        static long sOrder;

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            if (FindMethod(target.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + target.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            sTimed.Add(new Timed { Target = target, Method = method, Time = Time.time + Math.Max(0f, delay), Repeat = repeat, Order = sOrder++ });
        }

        /// <summary>Runs an action after a delay of simulated time (engine work such as a delayed Destroy).</summary>
        public static void Schedule(float delay, Action action) =>
            sTimed.Add(new Timed { Action = action, Time = Time.time + Math.Max(0f, delay), Order = sOrder++ });

        internal static void CancelInvoke(MonoBehaviour target, string method) =>
            sTimed.RemoveAll(t => t.Target == (object)target && (method == null || t.Method == method));

        internal static bool IsInvoking(MonoBehaviour target, string method) =>
            sTimed.Any(t => t.Target == (object)target && (method == null || t.Method == method));

        static void RunDueTimed()
        {
            while (true)
            {
                Timed next = sTimed.Where(t => t.Time <= Time.time + 1e-5f).OrderBy(t => t.Time).ThenBy(t => t.Order).FirstOrDefault();
                if (next == null) return;
                sTimed.Remove(next);
                if (next.Action != null)
                {
                    try { next.Action(); }
                    catch (Exception e) { Debug.LogException(e); }
                    continue;
                }
                if (next.Target.mDestroyed) continue;
                if (next.Repeat > 0f)
                {
                    next.Time += next.Repeat;
                    next.Order = sOrder++;
                    sTimed.Add(next);
                }
                Call(next.Target, next.Method);
            }
        }

        #endregion

        #region Coroutines

        static List<Coroutine> sCoroutines = new List<Coroutine>();

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (owner.mDestroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { Owner = owner, Routine = routine };
            sCoroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(Coroutine coroutine)
        {
            if (coroutine == null) return;
            coroutine.Done = true;
            sCoroutines.Remove(coroutine);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine c in sCoroutines.Where(c => c.Owner == (object)owner && c.Routine == routine).ToList())
                StopCoroutine(c);
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in sCoroutines.Where(c => c.Owner == (object)owner).ToList())
                StopCoroutine(c);
        }

        /// <summary>Runs the coroutine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine coroutine)
        {
            bool more;
            try
            {
                more = coroutine.Routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more || coroutine.Done)
            {
                StopCoroutine(coroutine);
                return;
            }
            object current = coroutine.Routine.Current;
            coroutine.Waiting = current;
            coroutine.ResumeFrame = Time.frameCount + 1;
            if (current is WaitForSeconds wait)
                coroutine.ResumeTime = Time.time + wait.Seconds;
            else if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                coroutine.Waiting = StartCoroutine(coroutine.Owner, nested);
        }

        static bool Ready(Coroutine coroutine)
        {
            switch (coroutine.Waiting)
            {
                case WaitForSeconds _:
                    return Time.time + 1e-5f >= coroutine.ResumeTime;
                case WaitForFixedUpdate _:
                case WaitForEndOfFrame _:
                    return false;
                case Coroutine other:
                    return other.Done;
                case CustomYieldInstruction custom:
                    return !custom.keepWaiting;
                default:
                    return Time.frameCount >= coroutine.ResumeFrame;
            }
        }

        static void ResumeCoroutines(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine coroutine in sCoroutines.ToList())
                if (!coroutine.Done && sCoroutines.Contains(coroutine) && ready(coroutine))
                    Step(coroutine);
        }

        #endregion

        #region Frame loop

        /// <summary>The length of one frame of simulated time.</summary>
        public static float FrameTime = 0.02f;
        /// <summary>
        /// The fixed step is this constant, so the loop always steps by 0.02 seconds. Unity steps
        /// by Time.fixedDeltaTime, which scripts may change at run time.
        /// </summary>
        public const float FixedTime = 0.02f;
        static float sFixedAccumulator;

        /// <summary>Called after each fixed step with its length: the physics of the stand-in.</summary>
        public static event Action<float> PhysicsStep;

        /// <summary>Runs one frame: Start, FixedUpdate and physics, Update, coroutines and Invokes, LateUpdate, OnGUI, end of frame, Destroy.</summary>
        public static void Frame()
        {
            if (sApplicationPaused) return;
            Time.Advance(FrameTime);

            RunStarts();
            sFixedAccumulator += FrameTime;
            while (sFixedAccumulator >= FixedTime - 1e-5f)
            {
                sFixedAccumulator -= FixedTime;
                Time.deltaTime = FixedTime;
                Broadcast("FixedUpdate");
                PhysicsStep?.Invoke(FixedTime);
                ResumeCoroutines(c => c.Waiting is WaitForFixedUpdate);
            }
            Time.deltaTime = FrameTime;

            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(Ready);
            RunDueTimed();
            Broadcast("LateUpdate");
            // OnGUI gets one call per frame here. Unity calls it at least twice a frame, once for
            // a layout event and once for a repaint event, plus once per input event, so code that
            // counts OnGUI calls sees fewer of them here.
            Broadcast("OnGUI");
            GuiClick = null;
            ResumeCoroutines(c => c.Waiting is WaitForEndOfFrame);
            // Pending Destroy calls run after the end-of-frame coroutines. Unity finishes them
            // before rendering, so before WaitForEndOfFrame resumes. A coroutine resumed there
            // still sees objects that were destroyed earlier in the frame.
            FlushDestroys();
        }

        /// <summary>Runs frames for the given seconds of simulated time.</summary>
        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
                Frame();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour script in Components<MonoBehaviour>())
            {
                if (script.mStarted || !script.mLive || script.mDestroyed) continue;
                script.mStarted = true;
                Call(script, "Start");
            }
        }

        static void FlushDestroys()
        {
            while (sToDestroy.Count > 0)
            {
                Object obj = sToDestroy[0];
                sToDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        #endregion

        #region Host input

        /// <summary>The first touch, in screen pixels (the mouse follows it).</summary>
        public static bool TouchDown;
        public static Vector2 TouchPosition;

        /// <summary>The label of the GUI button that is clicked during the next OnGUI.</summary>
        public static string GuiClick;

        /// <summary>Whether a GUI button took the click of GuiClick.</summary>
        public static bool GuiClickTaken;

        public static bool QuitRequested;

        public static void SetTouch(bool down, float x, float y)
        {
            TouchDown = down;
            TouchPosition = new Vector2(x, y);
        }

        static bool sApplicationPaused;

        /// <summary>The app goes to the background (true) or comes back (false); a paused app gets no frames.</summary>
        public static void SetApplicationPause(bool paused)
        {
            sApplicationPaused = paused;
            Broadcast("OnApplicationFocus", !paused);
            Broadcast("OnApplicationPause", paused);
            if (paused) PlayerPrefs.Save();
        }

        /// <summary>Ends the run as the player does: OnApplicationQuit, then the prefs are saved.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent, and only to enabled scripts on active objects. Unity
            // then also tears the scene down on quit, calling OnDisable and OnDestroy, which never
            // happens here.
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        #endregion
    }
}
