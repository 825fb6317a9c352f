/*
 * Runs child TemplateUtTimerAction templates one at a time, in list order, once every period.
 * OnSetup reads start, period, an optional reset and auto from the tag. SetTime then restores or
 * creates the next due time and LoadActions restores the current action, both keyed by the game
 * object's name in shared storage so progress survives restarts. Run advances manually once the
 * due time has passed. With auto set, SetAuto replays missed periods at start and on regaining
 * focus and then schedules AutoRun through Invoke. Every change of due time or current action is
 * written back to storage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

public class TemplateUtTimer : TemplateBase
{
    /// <summary>
    /// Caps how many missed periods one SetAuto catch-up replays, so a long absence cannot run the
    /// list many times over.
    /// </summary>
    const int MAX_AUTO_ITERATION_COUNT = 32;

    TemplateUtStorage mStorage;

    TimeSpan mStart;
    TimeSpan mPeriod;
    /// <summary>
    /// Null when the tag has no valid reset attribute, which turns off the
    /// restart-from-first-action branch in Run.
    /// </summary>
    TimeSpan? mReset;

    Boolean mAuto;
    /// <summary>
    /// Next due time in UTC, compared against DateTime.UtcNow and persisted under StorageNameTime.
    /// </summary>
    DateTime mTime;
    /// <summary>
    /// Action that runs at the next due time, persisted by name under StorageNameAction.
    /// </summary>
    TemplateUtTimerAction mCurrentAction;

    List<TemplateUtTimerAction> mActions = new List<TemplateUtTimerAction>();

    public override void OnSetup(Tag tag)
    {
        Alvonor.Core.XLog.Out("IT IS START OF TemplateUtTimer __________");

        // SetTime and LoadActions at the end of setup read and write mStorage, so this attribute
        // is needed for setup to complete.
        Attribute attributeStorage = Tag.FindAttribute("storage");
        if (attributeStorage != null) {
            mStorage = TemplateRoot.Instance.FindTemplate<TemplateUtStorage>(attributeStorage.Value);
            if (mStorage == null) {
                Alvonor.Core.XLog.OutError("TemplateUtTimer - please specify correct parameter: storage");
            }
        } else {
            Alvonor.Core.XLog.OutError("TemplateUtTimer - parameter reqired: storage");
        }

        Attribute attributeStart = Tag.FindAttribute("start");
        if (attributeStart != null) {
            // TryParse accepts forms such as "00:05:00" for five minutes or "1.00:00:00" for one
            // day, and on failure mStart is left at zero.
            if (!TimeSpan.TryParse(attributeStart.Value, out mStart)) {
                Alvonor.Core.XLog.OutError("TemplateUtTimer - please specify correct parameter: start");
            }
        } else {
            Alvonor.Core.XLog.OutError("TemplateUtTimer - parameter reqired: start");
        }

        Attribute attributePeriod = Tag.FindAttribute("period");
        if (attributePeriod != null) {
            // On a failed parse mPeriod is TimeSpan.Zero.
            if (!TimeSpan.TryParse(attributePeriod.Value, out mPeriod)) {
                Alvonor.Core.XLog.OutError("TemplateUtTimer - please specify correct parameter: period");
            }
        } else {
            Alvonor.Core.XLog.OutError("TemplateUtTimer - parameter reqired: period");
        }

        Attribute attributeReset = Tag.FindAttribute("reset");
        if (attributeReset != null) {
            TimeSpan timeSpan;
            if (!TimeSpan.TryParse(attributeReset.Value, out timeSpan)) {
                Alvonor.Core.XLog.OutError("TemplateUtTimer - please specify correct parameter: reset");
            }
            else {
                mReset = timeSpan;
            }
        }

        Attribute attributeAuto = Tag.FindAttribute("auto");
        if (attributeAuto != null) {
            if (!attributeAuto.Value.IsBoolean()) {
                Alvonor.Core.XLog.OutError(
                    "TemplateUtTimer - please specify correct parameter: auto");
            }
            else {
                // AsBoolean is used only after IsBoolean succeeds, and an absent attribute leaves
                // auto mode off.
                mAuto = attributeAuto.Value.AsBoolean().Value;
            }
        }

        // The due time and current action are restored here, after storage is known and before
        // OnStart calls SetAuto.
        SetTime();

        LoadActions();
    }

    public override void OnStart()
    {
        SetAuto();
    }

    public TemplateUtStorage Storage
    {
        get { return mStorage; }
    }

    public void Run()
    {
        DateTime currentTime = DateTime.UtcNow;
        // The reset test comes before the plain due test: once more than mReset has passed since
        // the due time, the cycle restarts from the first action. For example, with due 10:00 and
        // reset 1h, a call at 11:30 takes this branch.
        if (mReset.HasValue && currentTime > mTime + mReset.Value) {
            // Back to beginning; the following action is due one period later.
            mCurrentAction = mActions.FirstOrDefault();
            SetTime(currentTime + mPeriod);

            // Actually reset should start at first action but this is more ease.
            RunNextAction();
        } else if (currentTime > mTime) {
            // Calls made before the due time do nothing, and the new due time counts from now
            // rather than from the old due time.
            SetTime(currentTime + mPeriod);

            RunNextAction();
        }
    }

    public void SetActivity(String actionName, Boolean isActive)
    {
        // Matches on the Unity object name, so if names repeat the first match wins, and setting
        // IsActive also persists the flag.
        TemplateUtTimerAction action = mActions.Where(a => a.name == actionName).FirstOrDefault();
        if (action == null) {
            Alvonor.Core.XLog.OutError(
                "TemplateUtTimer.SetActivity - action is not found: {0}", actionName);
            return;
        }

        action.IsActive = isActive;
    }

    /// <summary>
    /// Pushes the due time one full period from now without running or changing the current action,
    /// and restarts the auto chain when auto is on.
    /// </summary>
    public void Reset()
    {
        DateTime currentTime = DateTime.UtcNow;
        SetTime(currentTime + mPeriod);

        AutoReset();
    }

    public String StorageName
    {
        // For an object named Daily the keys are Timer.Daily, Timer.Daily.Time and
        // Timer.Daily.Action, so two timers on objects with the same name share them.
        get { return string.Join(".", "Timer", gameObject.name); }
    }

    public String StorageNameTime
    {
        get { return string.Join(".", StorageName, "Time"); }
    }

    public String StorageNameAction
    {
        get { return string.Join(".", StorageName, "Action"); }
    }

    public DateTime Time
    {
        get { return mTime; }
    }

    /// <summary>
    /// On the first run, with nothing stored, the due time becomes now plus start and is saved.
    /// </summary>
    public void SetTime()
    {
        if (mStorage.HasKey(StorageNameTime)) {
            // The value is written with the invariant culture and read back with it, and a failed
            // parse leaves mTime at DateTime.MinValue, which counts as overdue.
            if (!DateTime.TryParse(((String)mStorage.GetValue(StorageNameTime)), CultureInfo.InvariantCulture, DateTimeStyles.None, out mTime)) {
                Alvonor.Core.XLog.OutError(
                    "TemplateUtTimer.SetTime - not possible to restore Time");
            }

            Alvonor.Core.XLog.Out(
                "TemplateUtTimer.SetTime - time is loaded from storage: {0}",
                mTime.ToString(CultureInfo.InvariantCulture));
        }
        else {
            DateTime currentTime = DateTime.UtcNow;
            mTime = currentTime + mStart;
            mStorage.SetValue(StorageNameTime, mTime.ToString(CultureInfo.InvariantCulture));

            Alvonor.Core.XLog.Out(
                "TemplateUtTimer.SetTime - time is generated: {0}",
                mTime.ToString(CultureInfo.InvariantCulture));
        }

        Alvonor.Core.XLog.Out(
            "TemplateUtTimer.SetTime - current time is: {0}",
            mTime.ToString(CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Sets and persists the due time in one step, so memory and storage agree after every call.
    /// </summary>
    void SetTime(DateTime time)
    {
        mTime = time;
        mStorage.SetValue(StorageNameTime, mTime.ToString(CultureInfo.InvariantCulture));

        Alvonor.Core.XLog.Out(
            "TemplateUtTimer.SetTime() - current time is: {0}",
            mTime.ToString(CultureInfo.InvariantCulture));
    }

    void LoadActions()
    {
        // The order FindAllTemplates returns is the order in which actions run.
        mActions.AddRange(this.FindAllTemplates<TemplateUtTimerAction>());

        if (mStorage.HasKey(StorageNameAction)) {
            String currentActionName = ((String)mStorage.GetValue(StorageNameAction));
            // A stored name that matches no action falls back to the first action.
            mCurrentAction = mActions.Where(a => a.name == currentActionName).FirstOrDefault();
            if (mCurrentAction == null) {
                mCurrentAction = mActions.FirstOrDefault();

                Alvonor.Core.XLog.Out(
                    "TemplateUtTimer.LoadActions - coulnd't find action: {0}",
                    gameObject.name);
            }

            if (mCurrentAction == null) {
                Alvonor.Core.XLog.OutError(
                    "TemplateUtTimer.LoadActions - coulnd't find default action: {0}",
                    gameObject.name);
            }
        }
        else {
            mCurrentAction = mActions.FirstOrDefault();
            if (mCurrentAction == null) {
                Alvonor.Core.XLog.OutError(
                    "TemplateUtTimer.LoadActions - coulnd't find default action: {0}",
                    gameObject.name);
            }
        }
    }

    void RunNextAction()
    {
        // Runs the current action if it is active, otherwise the next active one after it,
        // wrapping to the start. For example, with A, B, C where B is inactive and current, C runs
        // and A becomes current.
        int? firstActiveIndex = FindFirstActiveIndex(mActions, mActions.IndexOf(mCurrentAction));
        if (firstActiveIndex == null) {
            Alvonor.Core.XLog.Out(
                "TemplateUtTimer.RunNextAction - there is no active actions: {0}",
                gameObject.name);
            return;
        }

        mActions[firstActiveIndex.Value].Run();

        // With a single active action the search wraps back to it, so it stays current, and null
        // means no action is active after the run.
        int? nextActiveIndex = FindFirstActiveIndex(mActions, firstActiveIndex.Value + 1);
        if (nextActiveIndex == null) {
            Alvonor.Core.XLog.Out(
                "TemplateUtTimer.RunNextAction - there is no next actions: {0}",
                gameObject.name);
            return;
        }

        mCurrentAction = mActions[nextActiveIndex.Value];
        mStorage.SetValue(StorageNameAction, mCurrentAction.name);
    }

    /// <summary>
    /// Visits each element once, starting at statingIndex and wrapping past the end, and a start at
    /// or past Count begins at 0. The result is null for an empty list or when no element is
    /// active.
    /// </summary>
    static int? FindFirstActiveIndex(List<TemplateUtTimerAction> actions, int statingIndex)
    {
        if (actions.Count == 0) {
            return null;
        }

        int index = statingIndex;
        if (index >= actions.Count) {
            index = 0;
        }

        for(int i = 0; i < actions.Count; i++)
        {
            if (actions[index].IsActive) {
                return index;
            }

            index++;
            if (index >= actions.Count) {
                index = 0;
            }
        }

        if (!actions[index].IsActive) {
            return null;
        }

        return index;
    }

    /// <summary>
    /// Regaining focus cancels the pending AutoRun, so SetAuto can replay the periods that passed
    /// while the app was out of focus.
    /// </summary>
    void OnApplicationFocus(Boolean focusStatus)
    {
        if (focusStatus) {
            CancelInvoke("AutoRun");
            SetAuto();
        }
    }

    void SetAuto()
    {
        if (mAuto) {
            DateTime currentTime = DateTime.UtcNow;
            if (currentTime > mTime) {
                TimeSpan autoStep = currentTime - mTime;
                int iterationCount = MAX_AUTO_ITERATION_COUNT;
                // Each whole period beyond the first since the due time runs one action, and the
                // call after the loop runs one more. For example, with period 1h, due 10:00 and
                // now 12:30, the loop runs twice, the later call once, restOfPeriod is 30m and the
                // next due time is 13:00.
                while (autoStep > mPeriod) {
                    RunNextAction();
                    autoStep -= mPeriod;
                    
                    // After 33 loop runs the count drops below zero and the leftover is zeroed, so
                    // the next run is a full period away.
                    if (--iterationCount < 0) {
                        autoStep = new TimeSpan(0);
                        break;
                    }
                }

                // The action due at the last passed due time runs now, and the next one when the
                // rest of its period has passed.
                RunNextAction();

                TimeSpan restOfPeriod = mPeriod - autoStep;
                DateTime nextPeriodTime = currentTime + restOfPeriod;
                SetTime(nextPeriodTime);

                // Invoke takes seconds as a float, and AutoRun then reschedules itself every
                // period.
                Invoke("AutoRun", (float) restOfPeriod.TotalSeconds);
            }
            else {
                // When not yet due, the chain just waits until the stored due time.
                TimeSpan delayTime = mTime - currentTime;

                Invoke("AutoRun", (float)delayTime.TotalSeconds);
            }
        }
    }

    void AutoRun()
    {
        // Each call moves the due time a period past now, runs one action and reschedules itself,
        // until CancelInvoke stops the chain.
        DateTime currentTime = DateTime.UtcNow;
        SetTime(currentTime + mPeriod);

        RunNextAction();

        Invoke("AutoRun", (float) mPeriod.TotalSeconds);
    }

    void AutoReset()
    {
        if (mAuto) {
            CancelInvoke("AutoRun");

            // Restarts the chain so the next automatic run comes a full period after Reset.
            Invoke("AutoRun", (float)mPeriod.TotalSeconds);
        }
    }
}
