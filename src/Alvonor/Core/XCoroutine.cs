/*
 * Builds chains of Unity coroutine steps that run one after another on a MonoBehaviour. A chain
 * starts with Create, which attaches a CoroutineManager to a new or given GameObject. Each
 * extension method wraps the previous step, takes its manager and appends the new step to that
 * manager's list, so steps run in the order they were built. Invoke starts the manager, which
 * waits on each step's enumerator in turn and destroys itself once the list is exhausted. Steps
 * that produce a value expose it as Result, and later steps read it from their source when they
 * run, not when they are built.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Alvonor.Core
{
// ****************************************************************************************************
// XCoroutine
// ****************************************************************************************************

/// <summary>
/// XCoroutine manager.
/// </summary>
public static class XCoroutine
{
    /// <summary>
    /// A single step of a chain; the manager passes the enumerator returned by OnInvoke to
    /// StartCoroutine when that step's turn comes.
    /// </summary>
    public interface ICoroutine
    {
        IEnumerator
        OnInvoke();
    }

    // ------------------------------------------------------------------------
    public interface ICoroutine<TResult> : ICoroutine
    {
        /// <summary>
        /// Holds default(TResult) until the step has run, so only a step placed later in the same
        /// chain sees the computed value.
        /// </summary>
        TResult
        Result
        { get; }
    }

    // ------------------------------------------------------------------------
    public interface ICoroutineHandler
    {
        /// <summary>
        /// Returned by Invoke; it forwards to the manager and keeps answering after the manager has
        /// been destroyed.
        /// </summary>
        GameObject
        Owner
        { get; }

        bool
        IsPaused
        { get; }

        bool
        IsDestroyed
        { get; }

        void
        Pause();

        void
        Continue();

        void
        Destroy();
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Create()
    {
        // The new GameObject is named after CoroutineManager, and Destroy later uses that name to
        // remove the whole object instead of only the component.
        GameObject owner = new GameObject(typeof(CoroutineManager).Name);

        return Create(owner);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Create(GameObject owner)
    {
        // Each Create call adds its own manager, so two chains on one GameObject keep separate
        // step lists and separate pause flags.
        CoroutineManager manager = owner.AddComponent<CoroutineManager>();

        // The root is built with the manager constructor, which does not register it, so it never
        // runs as a step; it only carries the manager to the steps chained after it.
        return new CoroutineBase(manager);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Action(this ICoroutine coroutine, Action action)
    {
        // Appends a step that calls action once and then lets one frame pass before the next step
        // starts.
        return new CoroutineAction(coroutine, action);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Action<TSource>(this ICoroutine<TSource> coroutine, Action<TSource> action)
    {
        // The source is passed both as the chain link and as the value provider, so action
        // receives the Result of the step it is chained to, read when this step runs.
        return new CoroutineAction<TSource>(coroutine, coroutine, action);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine<TResult>
    Function<TResult>(this ICoroutine coroutine, Func<TResult> function)
    {
        // Appends a step whose Result is the return value of function; a following Action,
        // Function, While or Interpolate with a source parameter consumes it.
        return new CoroutineFunction<TResult>(coroutine, function);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine<TResult>
    Function<TSource, TResult>(this ICoroutine<TSource> coroutine, Func<TSource, TResult> function)
    {
        return new CoroutineFunction<TSource, TResult>(coroutine, coroutine, function);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    While(this ICoroutine coroutine, Func<bool> condition)
    {
        // Appends a polling step; CoroutineWhile shows how the condition is checked frame by
        // frame.
        return new CoroutineWhile(coroutine, condition);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    While(this ICoroutine coroutine, Action action, Func<bool> condition)
    {
        return new CoroutineWhile(coroutine, action, condition);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine<TResult>
    While<TResult>(this ICoroutine coroutine, Func<TResult> function, Predicate<TResult> condition)
    {
        // Calls function once per frame until condition accepts its latest return value, which
        // then stays as Result.
        return new CoroutineWhile<TResult>(coroutine, function, condition);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine<TResult>
    While<TSource, TResult>(this ICoroutine<TSource> coroutine, Func<TSource, TResult> function, Predicate<TResult> condition)
    {
        return new CoroutineWhile<TSource, TResult>(coroutine, coroutine, function, condition);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Interpolate(this ICoroutine coroutine, XIInterpolator interpolator, Action<float> action)
    {
        // Appends a step that feeds interpolated values to action while elapsed frame time is
        // below the interpolator's Length.
        return new CoroutineInterpolate(coroutine, interpolator, action);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Interpolate<TSource>(this ICoroutine<TSource> coroutine, XIInterpolator interpolator, Action<TSource, float> action)
    {
        return new CoroutineInterpolate<TSource>(coroutine, coroutine, interpolator, action);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Animate(this ICoroutine coroutine, XAnimator animator, Action<float> action)
    {
        return new CoroutineAnimate(coroutine, animator, action);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Delay(this ICoroutine coroutine, float seconds)
    {
        // Negative seconds are treated as zero when the step runs.
        return new CoroutineDelay(coroutine, seconds);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Delay(this ICoroutine coroutine, double seconds)
    {
        // The double is narrowed to float when the step is built.
        return new CoroutineDelay(coroutine, seconds);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    Delay(this ICoroutine coroutine, TimeSpan span)
    {
        // TotalSeconds keeps fractions and all larger units, so a span of 1.5 seconds waits 1.5
        // seconds.
        return new CoroutineDelay(coroutine, span.TotalSeconds);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    WaitForEndOfFrame(this ICoroutine coroutine)
    {
        return new CoroutineWaitForEndOfFrame(coroutine);
    }

    // ------------------------------------------------------------------------
    public static ICoroutine
    WaitForFixedUpdate(this ICoroutine coroutine)
    {
        return new CoroutineWaitForFixedUpdate(coroutine);
    }

    // ------------------------------------------------------------------------
    public static ICoroutineHandler
    Invoke(this ICoroutine coroutine)
    {
        // The manager is reached through CoroutineBase, which every step built by Create and these
        // extension methods derives from.
        CoroutineManager manager = (coroutine as CoroutineBase).Manager;

        // Every step registered with this manager runs in creation order, including steps on other
        // branches built from the same root.
        manager.OnInvoke();

        // The same handler object serves for the manager's whole life; keep it to pause, resume or
        // stop the chain.
        return manager.Handler;
    }

// ****************************************************************************************************
// internals
// ****************************************************************************************************

    /// <summary>
    /// The coroutine for internals.
    /// </summary>
    class CoroutineBase : ICoroutine
    {
        /// <summary>
        /// Root constructor: stores the manager without adding this object to the step list.
        /// </summary>
        public CoroutineBase(CoroutineManager manager)
        {
            Manager = manager;
        }

        /// <summary>
        /// Link constructor: inherits the manager of the previous step and registers itself, so
        /// construction order becomes run order.
        /// </summary>
        public CoroutineBase(ICoroutine coroutine)
        {
            Manager = (coroutine as CoroutineBase).Manager;
            Manager.Add(this);
        }

        public CoroutineManager
        Manager
        { get; protected set; }

        /// <summary>
        /// The default body yields once; each step type below overrides it.
        /// </summary>
        public virtual IEnumerator OnInvoke()
        {
            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineAction : CoroutineBase
    {
        private Action
        mAction;

        public CoroutineAction(ICoroutine coroutine, Action action) : base(coroutine)
        {
            mAction = action;
        }

        public override IEnumerator
        OnInvoke()
        {
            // Yielding one frame at a time here keeps the action from running while the chain is
            // paused; a pause set after this loop does not stop it.
            while (Manager.IsPaused)
                yield return true;

            mAction();

            // The trailing yield makes the step last at least one frame, so the next step starts
            // on a later frame.
            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineAction<TSource> : CoroutineBase
    {
        private Action<TSource>
        mAction;

        private ICoroutine<TSource>
        mSource;

        public CoroutineAction(ICoroutine coroutine, ICoroutine<TSource> source, Action<TSource> action) : base(coroutine)
        {
            mAction = action;
            mSource = source;
        }

        public override IEnumerator
        OnInvoke()
        {
            while (Manager.IsPaused)
                yield return true;

            // Reads the source's Result now, so the source must have run earlier in the same
            // manager's list to hold its value.
            mAction(mSource.Result);

            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineFunction<TResult> : CoroutineBase, ICoroutine, ICoroutine<TResult>
    {
        private Func<TResult>
        mFunction;

        private Predicate<TResult>
        mPredicate;

        public CoroutineFunction(ICoroutine coroutine, Func<TResult> function) : base(coroutine)
        {
            mFunction = function;
        }

        public TResult
        Result
        { get; private set; }

        public override IEnumerator
        OnInvoke()
        {
            while (Manager.IsPaused)
                yield return true;

            // Result is set before the trailing yield, so it is ready when the next step starts.
            Result = mFunction();

            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineFunction<TSource, TResult> : CoroutineBase, ICoroutine, ICoroutine<TResult>
    {
        private Func<TSource, TResult>
        mFunction;

        private ICoroutine<TSource>
        mSource;

        private Predicate<TResult>
        mPredicate;

        public CoroutineFunction(ICoroutine coroutine, ICoroutine<TSource> source, Func<TSource, TResult> function) : base (coroutine)
        {
            mFunction = function;
            mSource = source;
        }

        public TResult
        Result
        { get; private set; }

        public override IEnumerator
        OnInvoke()
        {
            while (Manager.IsPaused)
                yield return true;

            // Applies function to the value the source step left behind.
            Result = mFunction(mSource.Result);

            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineWhile : CoroutineBase
    {
        private Func<bool>
        mCondition;

        private Action
        mAction;

        public CoroutineWhile(ICoroutine coroutine, Func<bool> condition) : base(coroutine)
        {
            mAction = null;
            mCondition = condition;
        }

        public CoroutineWhile(ICoroutine coroutine, Action action, Func<bool> condition) : base(coroutine)
        {
            mAction = action;
            mCondition = condition;
        }

        public override IEnumerator
        OnInvoke()
        {
            // The do-while runs the body at least once and checks the condition after a frame
            // yield. Example: a condition that first returns true on its third check gives three
            // action calls over three frames, then one more frame before the step ends.
            do
            {
                while (Manager.IsPaused)
                    yield return true;

                // The two-argument constructor stores null here, which turns the step into a plain
                // wait until the condition holds.
                if (mAction != null)
                    mAction();

                yield return true;
            }
            while (mCondition() == false);

            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineWhile<TResult> : CoroutineBase, ICoroutine, ICoroutine<TResult>
    {
        private Func<TResult>
        mFunction;

        private Predicate<TResult>
        mCondition;

        public CoroutineWhile(ICoroutine coroutine, Func<TResult> function, Predicate<TResult> condition) : base(coroutine)
        {
            mFunction = function;
            mCondition = condition;
        }

        public TResult
        Result
        { get; private set; }

        public override IEnumerator
        OnInvoke()
        {
            // Result is replaced on each pass and the predicate sees the newest value; the first
            // accepted value ends the loop and remains as Result.
            do
            {
                while (Manager.IsPaused)
                    yield return true;

                Result = mFunction();

                yield return true;
            }
            while (mCondition(Result) == false);

            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineWhile<TSource, TResult> : CoroutineBase, ICoroutine, ICoroutine<TResult>
    {
        private Func<TSource, TResult>
        mFunction;

        private ICoroutine<TSource>
        mSource;

        private Predicate<TResult>
        mCondition;

        public CoroutineWhile(ICoroutine coroutine, ICoroutine<TSource> source, Func<TSource, TResult> function, Predicate<TResult> condition) : base(coroutine)
        {
            mFunction = function;
            mSource = source;
            mCondition = condition;
        }

        public TResult
        Result
        { get; private set; }

        public override IEnumerator
        OnInvoke()
        {
            do
            {
                while (Manager.IsPaused)
                    yield return true;

                // The source's Result is read again on every pass.
                Result = mFunction(mSource.Result);

                yield return true;
            }
            while (mCondition(Result) == false);

            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineInterpolate : CoroutineBase
    {
        private Action<float>
        mAction;

        private XIInterpolator
        mInterpolator;

        /// <summary>
        /// Elapsed frame time for this step, starting at zero and growing only on frames that are
        /// not paused.
        /// </summary>
        private float
        mBaseTime;

        public CoroutineInterpolate(ICoroutine coroutine, XIInterpolator interpolator, Action<float> action) : base(coroutine)
        {
            mAction = action;
            mInterpolator = interpolator;
        }

        public override IEnumerator
        OnInvoke()
        {
            // Example: a Length of 1 with a steady deltaTime of 0.02 gives about fifty calls at 0,
            // 0.02, 0.04 and so on, then the closing call below.
            while (mInterpolator.Length > mBaseTime)
            {
                while (Manager.IsPaused)
                    yield return true;

                mAction(mInterpolator.Interpolate(mBaseTime));
                // The increment sits after the pause loop, so paused frames add no time.
                mBaseTime += Time.deltaTime;
                yield return true;
            }

            // The final value comes from the last entry of Positions rather than from the last
            // frame's time; an empty Positions gives its element type's default.
            mAction((mInterpolator.Interpolate(mInterpolator.Positions.LastOrDefault())));

            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineAnimate : CoroutineBase
    {
        private Action<float>
        mAction;

        private XAnimator
        mAnimator;

        public CoroutineAnimate(ICoroutine coroutine, XAnimator animator, Action<float> action) : base(coroutine)
        {
            mAction = action;
            mAnimator = animator;
        }

        public override IEnumerator
        OnInvoke()
        {
            // The animator is restarted before IsPlaing is checked, and the pause check sits
            // inside the loop, so the restart happens even while the chain is paused.
            mAnimator.Restart();

            while (mAnimator.IsPlaing)
            {
                while (Manager.IsPaused)
                    yield return true;

                mAction(mAnimator.Animate());
                // The value is taken before Update advances the animator by the frame time, so the
                // first call sees the restarted state.
                mAnimator.Update(Time.deltaTime);
                yield return true;
            }

            // Like the interpolate steps, it closes with the value at the last position of the
            // animator's interpolator.
            mAction(mAnimator.Interpolator.Interpolate(mAnimator.Interpolator.Positions.LastOrDefault()));

            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineInterpolate<TSource> : CoroutineBase
    {
        private Action<TSource, float>
        mAction;

        private ICoroutine<TSource>
        mSource;

        private XIInterpolator
        mInterpolator;

        private float
        mBaseTime;

        public CoroutineInterpolate(ICoroutine coroutine, ICoroutine<TSource> source, XIInterpolator interpolator, Action<TSource, float> action) : base(coroutine)
        {
            mAction = action;
            mSource = source;
            mInterpolator = interpolator;
        }

        public override IEnumerator
        OnInvoke()
        {
            while (mInterpolator.Length > mBaseTime)
            {
                while (Manager.IsPaused)
                    yield return true;

                // The source's Result is read again on each frame alongside the interpolated
                // value.
                mAction(mSource.Result, mInterpolator.Interpolate(mBaseTime));
                mBaseTime += Time.deltaTime;
                yield return true;
            }

            // Like the non-generic version, ends by sending the value at the last position.
            mAction(mSource.Result, mInterpolator.Interpolate(mInterpolator.Positions.LastOrDefault()));

            yield return true;
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineDelay : CoroutineBase
    {
        private float mSeconds;

        public CoroutineDelay(ICoroutine coroutine, float seconds) : base(coroutine)
        {
            mSeconds = seconds;
        }

        public CoroutineDelay(ICoroutine coroutine, double seconds) : base(coroutine)
        {
            mSeconds = (float)seconds;
        }

        public override IEnumerator
        OnInvoke()
        {
            while (Manager.IsPaused)
                yield return true;

            // Pause is checked only before the wait; once WaitForSeconds starts, pausing does not
            // lengthen it. Example: -2 becomes a zero wait.
            yield return new WaitForSeconds(mSeconds >= 0 ? mSeconds : 0);
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineWaitForEndOfFrame : CoroutineBase
    {
        public CoroutineWaitForEndOfFrame(ICoroutine coroutine) : base(coroutine)
        {
        }

        public override IEnumerator
        OnInvoke()
        {
            while (Manager.IsPaused)
                yield return true;

            // The next step starts after Unity has finished rendering the current frame.
            yield return new WaitForEndOfFrame();
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineWaitForFixedUpdate : CoroutineBase
    {
        public CoroutineWaitForFixedUpdate(ICoroutine coroutine) : base(coroutine)
        {
        }

        public override IEnumerator
        OnInvoke()
        {
            while (Manager.IsPaused)
                yield return true;

            // The next step starts after the next physics update.
            yield return new WaitForFixedUpdate();
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineHandler : ICoroutineHandler
    {
        public CoroutineHandler(CoroutineManager manager)
        {
            Manager = manager;
        }

        public CoroutineManager
        Manager
        { get; set; }

        /// <summary>
        /// Destroy clears Manager, after which Owner is null, IsPaused false, IsDestroyed true and
        /// the methods below do nothing.
        /// </summary>
        public GameObject
        Owner
        { get { return Manager != null ? Manager.Owner : null; } }

        public bool
        IsPaused
        { get { return Manager != null ? Manager.IsPaused : false; } }

        public bool
        IsDestroyed
        { get { return Manager != null ? Manager.IsDestroyed : true; } }

        public void
        Pause()
        {
            if (Manager != null)
                Manager.Pause();
        }

        public void
        Continue()
        {
            if (Manager != null)
                Manager.Continue();
        }

        public void
        Destroy()
        {
            if (Manager != null)
                Manager.Destroy();
        }
    }

    // ------------------------------------------------------------------------
    class CoroutineManager : MonoBehaviour
    {
        /// <summary>
        /// Steps in run order, filled by the link constructor of each chained step.
        /// </summary>
        private List<ICoroutine>
        mCoroutines = new List<ICoroutine>();

        public CoroutineManager() : base()
        {
            // The handler is created together with the component so that Invoke can return it.
            Handler = new CoroutineHandler(this);
        }

        public ICoroutineHandler
        Handler
        { get; private set; }

        public GameObject
        Owner
        { get { return gameObject; } }

        public bool
        IsPaused
        { get; private set; }

        public bool
        IsDestroyed
        { get; private set; }

        public void
        Add(ICoroutine coroutine)
        {
            mCoroutines.Add(coroutine);
        }

        public void
        OnInvoke()
        {
            StartCoroutine(ProcessStrategy());
        }

        public void
        Pause()
        {
            // A destroyed manager cannot be paused again, so its flag stays false after Destroy.
            if (IsDestroyed == false)
                IsPaused = true;
        }

        public void
        Continue()
        {
            IsPaused = false;
        }

        public virtual void
        Destroy()
        {
            // Later calls return early, for example a handler call after the chain has already
            // finished.
            if (IsDestroyed == true)
                return;

            // The pause is cleared first so that IsPaused reads false once the manager is
            // destroyed.
            Continue();

            // The flag is set and the handler's link cleared before the Unity object is destroyed,
            // so the handler switches to its destroyed answers at once.
            IsDestroyed = true;

            (Handler as CoroutineHandler).Manager = null;

            // A GameObject carrying this type's name is taken as made by Create() and removed
            // whole; any other owner stays and only loses this component.
            if (Owner.name == typeof(CoroutineManager).Name)
                Destroy(Owner);
            else
                Destroy(this);
        }

        private IEnumerator
        ProcessStrategy()
        {
            // Each step's enumerator runs to its end before the next one starts, so steps never
            // overlap.
            foreach (ICoroutine c in mCoroutines)
                yield return StartCoroutine(c.OnInvoke());

            // Reached after the last step; the manager removes itself, so a chain runs only once.
            Destroy();
        }
    }
};
};
