/*
 * Base template for an ad placement with two show modes, skippable and rewardable. Bound
 * properties supply the expressions run after a view or when no ad is available, plus an optional
 * storage. The IsEnabled parameter drives an enable state machine: enabling clears readiness and
 * calls OnInit, and disabling clears readiness and calls OnDestroy. Subclasses report readiness
 * through OnReady and results through OnViewed. Show checks enablement and the global and per-mode
 * blocks before passing the call to the subclass.
 */
namespace Alvonor.Templates
{
    using System;
    using System.Collections.Generic;
    using Alvonor.Core;

    /// <summary>
    /// Subclasses implement OnInit, OnShow and OnDestroy.
    /// </summary>
    public abstract class XTemplateInAdBase : XTemplateBase
    {
        // Properties

        [XProperty]
        public XIExpression OnViewedSkippable { get; set; }
        [XProperty]
        public XIExpression OnViewedRewardable { get; set; }
        [XProperty]
        public XIExpression OnUnavailable { get; set; }
        [XProperty]
        public TimeSpan ReinitPeriod { get; set; }
        [XProperty]
        public XIStorage Storage { get; set; }
        /// <summary>
        /// The getter reports the enable state, not the stored value: after IsEnabled = true, it
        /// reads true only once OnInit has returned true.
        /// </summary>
        [XStored(XStoredAct.Keep | XStoredAct.CheckChange)]
        [XProperty]
        public Boolean IsEnabled { get { return mEnableState == EnableState.Enabled; } set { mIsEnabled.Value = value; } }

        /// <summary>
        /// Setting IsEnabled writes this parameter, and its change handler added in OnSetup runs
        /// OnIsEnable.
        /// </summary>
        private XParameterBase mIsEnabled = new XParameterBase("IsEnabled", false);
        private enum EnableState
        {
            Disabled = 0,
            Enabled
        }

        /// <summary>
        /// Changes only inside OnIsEnable: it becomes Enabled after OnInit succeeds and Disabled
        /// after OnDestroy.
        /// </summary>
        private EnableState mEnableState = EnableState.Disabled;
        private class BlockStateInfo
        {
            public Boolean IsBlocked = false;
            public XCoroutine.ICoroutineHandler UnblockCoroutine = null;
        }
        /// <summary>
        /// A single global block, plus blocks per show mode that are created the first time a mode
        /// is blocked.
        /// </summary>
        private BlockStateInfo mGlobalBlockedState = new BlockStateInfo();
        private Dictionary<ShowState, BlockStateInfo> mLocalBlockedStates = new Dictionary<ShowState, BlockStateInfo>();
        private XCoroutine.ICoroutineHandler mReEnableCoroutine;

        // API

        public enum ShowState
        {
             Skippable = 0,
             Rewardable
        }
        public enum ViewedState
        {
             ViewedWithReward = 0,
             Viewed,
             Unviewed,
        }
        /// <summary>
        /// Set by Show before OnShow is called, so OnViewed can interpret the result for the mode
        /// that was shown.
        /// </summary>
        public ShowState CurrentShowState { get; protected set; }

        public virtual Boolean IsReady(ShowState state)
        {
            // A disabled template reports both modes as not ready, whatever its flags say.
            if(IsEnabled == false)
                return false;
            if(state == ShowState.Skippable)
                return mIsSkippableReady;
            if(state == ShowState.Rewardable)
                return mIsRewardableReady;
            return false;
        }

        public override void OnSetup(XParserXml.Tag tag)
        {
            // The handler converts the parameter value to bool and runs the enable state machine.
            mIsEnabled.OnChange += (p) => {
                OnIsEnable(XParameter.ValueConvertTo<bool>(p));
            };
            // Firing a change right away applies the value the parameter holds during setup, so
            // initialisation does not wait for a later assignment.
            mIsEnabled.Change();
        }

        public Boolean Show(ShowState state)
        {
            // OnUnavailable runs whenever the mode is not ready, including when disabled.
            // Readiness is not checked again: an enabled, unblocked template still reaches OnShow.
            if(IsReady(state) == false && OnUnavailable != null)
                OnUnavailable.Invoke();
            if(IsEnabled == false)
                return false;
            if(mGlobalBlockedState.IsBlocked == true)
                return false;
            // A mode that has never been blocked has no entry and counts as unblocked.
            if(mLocalBlockedStates.ContainsKey(state) == true && mLocalBlockedStates[state].IsBlocked == true)
                return false;

            CurrentShowState = state;         
            return OnShow(state);
        }

        public void Block()
        {
            mGlobalBlockedState.IsBlocked = true;
        }
        public void Block(float unblockAfter)
        {
            mGlobalBlockedState.IsBlocked = true;
            // A pending timer is not restarted: Block(10) followed by Block(2) still unblocks
            // after about 10 seconds. A plain Block() during a pending timer is also lifted when
            // that timer fires.
            if(mGlobalBlockedState.UnblockCoroutine != null && mGlobalBlockedState.UnblockCoroutine.IsDestroyed == false)
                return;
            mGlobalBlockedState.UnblockCoroutine = XCoroutine.Invoke(
                XCoroutine.Action(
                    XCoroutine.Delay(XCoroutine.Create(), unblockAfter),
                    () => {
                         Unblock();
                    }
                )
            );
        }
        public void Unblock()
        {
            mGlobalBlockedState.IsBlocked = false;
        }
        public Boolean IsBlocked()
        {
            return mGlobalBlockedState.IsBlocked;
        }

        public void Block(ShowState state)
        {
            if(mLocalBlockedStates.ContainsKey(state) == false)
                mLocalBlockedStates[state] = new BlockStateInfo();
            mLocalBlockedStates[state].IsBlocked = true;
        }
        public void Block(ShowState state, TimeSpan unblockAfter)
        {
            if(mLocalBlockedStates.ContainsKey(state) == false)
                mLocalBlockedStates[state] = new BlockStateInfo();
            mLocalBlockedStates[state].IsBlocked = true;
            // Works like the global timed block, but per mode; the TimeSpan is turned into
            // seconds, so 1.5 minutes becomes a delay of 90.
            if(mLocalBlockedStates[state].UnblockCoroutine != null && mLocalBlockedStates[state].UnblockCoroutine.IsDestroyed == false)
                return;
            mLocalBlockedStates[state].UnblockCoroutine = XCoroutine.Invoke(
                XCoroutine.Action(
                    XCoroutine.Delay(XCoroutine.Create(), unblockAfter.TotalSeconds),
                    () => {
                         Unblock(state);
                    }
                )
            );
        }
        public void Unblock(ShowState state)
        {
            if(mLocalBlockedStates.ContainsKey(state))
                mLocalBlockedStates[state].IsBlocked = false;
        }
        public Boolean IsBlocked(ShowState state)
        {
            if(mLocalBlockedStates.ContainsKey(state))
                return mLocalBlockedStates[state].IsBlocked;
            return false;
        }

        protected virtual void OnViewed(ViewedState state)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [BASE] XTemplateInAdBase.OnViewed - view results are following: state='{0}',CurrentShowState='{1}'!", state.ToString(), CurrentShowState);
            // For a skippable show, any completed view runs OnViewedSkippable, with or without
            // reward; an unviewed result runs nothing.
            if(CurrentShowState == ShowState.Skippable)
            {if(state == ViewedState.ViewedWithReward || state == ViewedState.Viewed)
                {
                    if(OnViewedSkippable != null)
                        OnViewedSkippable.Invoke();
                }
                else if(state == ViewedState.Unviewed)
                {
                }
            }
            else if(CurrentShowState == ShowState.Rewardable)
            {if(state == ViewedState.ViewedWithReward)
                {
                    // Only a rewarded view of a rewardable show runs OnViewedRewardable.
                    if(OnViewedRewardable != null)
                        OnViewedRewardable.Invoke();
                }
                else if(state == ViewedState.Viewed)
                {
                    // A rewardable show that ends without a reward falls back to the skippable
                    // handler.
                    if(OnViewedSkippable != null)
                        OnViewedSkippable.Invoke();
                }
                else if(state == ViewedState.Unviewed)
                {
                }
            }
        }
        protected virtual void OnLog(String message)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [BASE] XTemplateInAdBase.OnLog - log message: '{0}'.", message);
        }

        protected virtual void OnIsEnable(Boolean isenabled)
        {
            if(mEnableState == EnableState.Disabled)
            {
                if(isenabled)
                {
                    // Both flags are cleared before OnInit, so readiness is reported only by the
                    // subclass after a new init.
                    OnReady(ShowState.Skippable, false);
                    OnReady(ShowState.Rewardable, false);
                    if(OnInit())
                    {
                        // If OnInit returns false the state stays Disabled, and a later change to
                        // true runs OnInit again.
                        mEnableState = EnableState.Enabled;
                    }
                }
                else if(isenabled == false)
                {
                }
            }
            else if(mEnableState == EnableState.Enabled)
            {
                if(isenabled)
                {
                }
                else if(isenabled == false)
                {
                    OnReady(ShowState.Skippable, false);
                    OnReady(ShowState.Rewardable, false);
                    // Unity also calls a method named OnDestroy when the component is destroyed.
                    OnDestroy();
                    mEnableState = EnableState.Disabled;
                }
            }
        }
        private Boolean mIsSkippableReady = false;
        private Boolean mIsRewardableReady = false;
        /// <summary>
        /// Subclasses call this to report whether a mode has an ad ready; IsReady reads these
        /// flags.
        /// </summary>
        protected void OnReady(ShowState state, Boolean isready)
        {
            if(state == ShowState.Skippable)
            {
                mIsSkippableReady = isready;
            }
            else if(state == ShowState.Rewardable)
            {
                mIsRewardableReady = isready;
            }
        }

        public override void OnLoad()
        {
            // Loading happens only when a storage is bound and XStorage.IsChanged returns false
            // for this object.
            if(Storage != null && XStorage.IsChanged(Storage, this) == false)
                XStorage.Load(Storage, this);
        }
        public override void OnSave()
        {
            if(Storage != null)
                XStorage.Save(Storage, this);
        }

        // Polymorphism

        protected abstract Boolean OnInit();
        protected abstract Boolean OnShow(ShowState state);
        protected abstract void OnDestroy();
    }
}
