/*
 * Drives InMobi Android interstitials for the two show states, Skippable and Rewardable. OnInit
 * raises ReinitPeriod to at least ten seconds, starts the plugin and subscribes to
 * InMobiAndroidManager's events. Ten seconds later it asks LoadManager to load both states and
 * makes sure a scene object carrying InMobiAndroidManager exists. LoadManager keeps loads one at a
 * time in a queue whose head is the load under way. Plugin load events advance or rotate that
 * queue, and the screen events report viewing through OnViewed. Show, load, remove and state
 * queries use the Android placement ids.
 */
namespace Alvonor.Templates
{
    using Core;
    using Core.Linq;

    using System;
    using System.Collections.Generic;

    using UnityEngine;

    [XType("In.Ad.InMobi")]
    public class XTemplateInAdInMobi : XTemplateInAdBase
    {
        #region CLASSES

            /// <summary>
            /// Serializes loads: the queue holds the states waiting for an ad, the head being the
            /// one whose load is running, and each plugin load answer is taken to belong to the
            /// head.
            /// </summary>
            private class LoadManager
            {
                #region <<private fields>>

                private Queue<ShowState> mQueue = new Queue<ShowState>();

                /// <summary>
                /// Handle of the delayed retry started by OnLoadFailed, kept so OnDestroy can
                /// cancel it.
                /// </summary>
                private XCoroutine.ICoroutineHandler mReloadCoroutine;

                private XTemplateInAdInMobi mTemplate;
                #endregion

                public LoadManager(XTemplateInAdInMobi template)
                {
                    mTemplate = template;
                }

                #region <<public interface>>

                /// <summary>
                /// If a load is already under way the state only waits in the queue; otherwise any
                /// ready ad for it is removed and its load starts now. Either way the state is
                /// marked not ready until OnLoadSuccessful dequeues it, and a state can sit in the
                /// queue more than once.
                /// </summary>
                public void Load(ShowState state)
                {
                    XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.LoadManager.Load(..) - '{0}'", state);

                    if (mQueue.Any())
                    {
                        mQueue.Enqueue(state);
                    }
                    else
                    {
                        if (mTemplate.IsReady(state))
                        {
                            mTemplate.RemoveGeneral(state);
                        }

                        mQueue.Enqueue(state);
                        mTemplate.LoadGeneral(state);
                    }

                    mTemplate.OnReady(state, false);
                }

                /// <summary>
                /// Marks the head as loaded and ready, then removes any old ad for the next waiting
                /// state and starts its load, so at most one load runs at a time. It needs a
                /// non-empty queue, as Peek and Dequeue throw InvalidOperationException on an empty
                /// one.
                /// </summary>
                public void OnLoadSuccessful()
                {
                    XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.LoadManager.OnLoadSuccessful(..) - '{0}'", mQueue.Peek());

                    ShowState state = mQueue.Dequeue();
                    mTemplate.OnReady(state, true);

                    if (mQueue.Any())
                    {
                        ShowState reload = mQueue.Peek();

                        mTemplate.RemoveGeneral(reload);
                        mTemplate.LoadGeneral(reload);
                    }
                }

                /// <summary>
                /// The failed head moves to the back, and whatever is now at the front is removed
                /// and reloaded after ReinitPeriod. With [Skippable, Rewardable], a Skippable
                /// failure leaves [Rewardable, Skippable] and Rewardable is loaded next; with one
                /// entry the same state is retried.
                /// </summary>
                public void OnLoadFailed()
                {
                    XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.LoadManager.OnLoadFailed(..) - '{0}'", mQueue.Peek());

                    ShowState state = mQueue.Dequeue();
                    mQueue.Enqueue(state);

                    ShowState reload = mQueue.Peek();
                    mTemplate.RemoveGeneral(reload);

                    mReloadCoroutine = XCoroutine.Invoke(XCoroutine
                        .Action(XCoroutine.Delay(XCoroutine.Create(), mTemplate.ReinitPeriod), () =>
                        {
                            mTemplate.LoadGeneral(reload);
                        }));
                }

                public void OnDestroy()
                {
                    // Cancels a pending retry so no LoadGeneral runs once the plugin handlers are
                    // gone.
                    if (mReloadCoroutine != null &&
                        !mReloadCoroutine.IsDestroyed)
                    {
                        mReloadCoroutine.Destroy();
                        mReloadCoroutine = null;
                    }

                    // The handlers go with OnDestroy, so a load still under way is never answered;
                    // the queue starts empty again for the loads of the next OnInit.
                    mQueue.Clear();

                    // Both ads are removed whether or not they were loaded; RemoveGeneral logs
                    // plugin exceptions instead of throwing them.
                    mTemplate.RemoveGeneral(ShowState.Skippable);
                    mTemplate.RemoveGeneral(ShowState.Rewardable);
                }
                #endregion
            }

        #endregion

        /// <summary>
        /// AccountId is passed to InMobiAndroid.init; the ids below are long values that the plugin
        /// calls receive as decimal strings.
        /// </summary>
        [XProperty]
        public string AccountId { get; set; }

        [XProperty]
        public long AndroidSkippableId { get; set; }

        [XProperty]
        public long AndroidRewardableId { get; set; }

        [XProperty]
        public long IosSkippableId { get; set; }

        [XProperty]
        public long IosRewardableId { get; set; }

        /// <summary>
        /// Ten seconds: both the lower bound OnInit puts on ReinitPeriod and the delay before the
        /// first loads.
        /// </summary>
        private readonly TimeSpan MINIMUM_REINIT_PERIOD = new TimeSpan(hours: 0, minutes: 0, seconds: 10);

        /// <summary>
        /// Made once in Awake and kept across OnInit and OnDestroy cycles; its queue is cleared on
        /// destroy so the next init starts empty.
        /// </summary>
        private LoadManager mLoadManager;

        private void Awake()
        {
            mLoadManager = new LoadManager(this);
        }

        private void OnInterstitialLoadedEvent()
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.onInterstitialLoadedEvent");

            mLoadManager.OnLoadSuccessful();
        }

        /// <summary>
        /// The plugin's failure message is only logged; LoadManager schedules the retry itself.
        /// </summary>
        private void OnInterstitialFailedEvent(string message)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.onInterstitialFailedEvent: '{0}'", message);

            mLoadManager.OnLoadFailed();
        }

        private void OnShowInterstitialScreenEvent()
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.onShowInterstitialScreenEvent");
        }

        /// <summary>
        /// The state in CurrentShowState is reloaded after the ad closes. Dismissal always reports
        /// Unviewed, separately from the interaction and reward events' own reports.
        /// </summary>
        private void OnDismissInterstitialScreenEvent()
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.onDismissInterstitialScreenEvent.");

            mLoadManager.Load(CurrentShowState);
            OnViewed(ViewedState.Unviewed);
        }

        /// <summary>
        /// The extra data is only logged pair by pair, and a null dictionary is skipped.
        /// </summary>
        private void OnInterstitialInteractionEvent(Dictionary<string, object> dict)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.onInterstitialInteractionEvent");

            if (dict != null)
            {
                dict
                    .ToList()
                    .ForEach(kv =>
                    {
                        XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] key='{0}', value='{1}'", kv.Key, kv.Value);
                    });
            }

            OnViewed(ViewedState.Viewed);
        }

        private void OnInterstitialLeaveApplicationEvent()
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.onInterstitialLeaveApplicationEvent");

            OnViewed(ViewedState.Unviewed);
        }

        private void OnInterstitialAdRewardActionCompletedEvent(Dictionary<string, object> dict)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.onInterstitialAdRewardActionCompletedEvent");

            if (dict != null)
            {
                dict
                    .ToList()
                    .ForEach(kv =>
                    {
                        XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] key='{0}', value='{1}'", kv.Key, kv.Value);
                    });
            }

            OnViewed(ViewedState.ViewedWithReward);
        }

        /// <summary>
        /// The plugin is queried only when the base check passes; any state other than Skippable or
        /// Rewardable yields false from IsReadyGeneral.
        /// </summary>
        public override bool IsReady(ShowState state)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] XTemplateInAdInMobi.IsReady");

            if (base.IsReady(state))
            {
                return IsReadyGeneral(state);
            }

            return false;
        }

        protected override bool OnInit()
        {
            // A ReinitPeriod below ten seconds, including zero or a negative span, is raised to
            // ten, so OnLoadFailed waits at least that long before a retry.
            if (ReinitPeriod < MINIMUM_REINIT_PERIOD)
            {
                ReinitPeriod = MINIMUM_REINIT_PERIOD;
            }

            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] XTemplateInAdInMobi.OnInit");
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] XTemplateInAdInMobi.OnInit - {0},{1},{2}.", AccountId, AndroidSkippableId, AndroidRewardableId);

            EnableLogGeneral();

            // The plugin is started with AccountId and an empty options dictionary.
            InMobiAndroid.init(AccountId, new Dictionary<string, string>());

            // The handlers are removed again in OnDestroy, so they must be the same method groups
            // added here; an old object's handlers never outlive it.
            InMobiAndroidManager.onInterstitialLoadedEvent += OnInterstitialLoadedEvent;
            InMobiAndroidManager.onInterstitialFailedEvent += OnInterstitialFailedEvent;
            InMobiAndroidManager.onShowInterstitialScreenEvent += OnShowInterstitialScreenEvent;
            InMobiAndroidManager.onDismissInterstitialScreenEvent += OnDismissInterstitialScreenEvent;
            InMobiAndroidManager.onInterstitialInteractionEvent += OnInterstitialInteractionEvent;
            InMobiAndroidManager.onInterstitialLeaveApplicationEvent += OnInterstitialLeaveApplicationEvent;
            InMobiAndroidManager.onInterstitialAdRewardActionCompletedEvent += OnInterstitialAdRewardActionCompletedEvent;

            // The first loads wait the fixed ten seconds, not ReinitPeriod. Skippable's load
            // starts then, and Rewardable waits in the queue until the Skippable load is answered.
            XCoroutine.Invoke(XCoroutine
                .Action(XCoroutine.Delay(XCoroutine.Create(), MINIMUM_REINIT_PERIOD), () =>
                {
                    mLoadManager.Load(ShowState.Skippable);
                    mLoadManager.Load(ShowState.Rewardable);

                    // GameObject.Find returns only an active object of that name; without one a
                    // new object with the component is made, and an existing object lacking the
                    // component gets it added.
                    GameObject androidManagerGameObject = GameObject.Find("InMobiAndroidManager");
                    if (androidManagerGameObject == null)
                    {
                        androidManagerGameObject = new GameObject("InMobiAndroidManager", typeof(InMobiAndroidManager));
                    }
                    else if (!androidManagerGameObject.HasComponent<InMobiAndroidManager>())
                    {
                        androidManagerGameObject.AddComponent<InMobiAndroidManager>();
                    }
                }));

            return true;
        }

        protected override bool OnShow(ShowState state)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] XTemplateInAdInMobi.OnShow");

            // The result is false whatever the plugin does; viewing is reported later through the
            // plugin's events.
            ShowGeneral(state);

            return false;
        }

        protected override void OnDestroy()
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [INMOBI] XTemplateInAdInMobi.OnDestroy");

            InMobiAndroidManager.onInterstitialLoadedEvent -= OnInterstitialLoadedEvent;
            InMobiAndroidManager.onInterstitialFailedEvent -= OnInterstitialFailedEvent;
            InMobiAndroidManager.onShowInterstitialScreenEvent -= OnShowInterstitialScreenEvent;
            InMobiAndroidManager.onDismissInterstitialScreenEvent -= OnDismissInterstitialScreenEvent;
            InMobiAndroidManager.onInterstitialInteractionEvent -= OnInterstitialInteractionEvent;
            InMobiAndroidManager.onInterstitialLeaveApplicationEvent -= OnInterstitialLeaveApplicationEvent;
            InMobiAndroidManager.onInterstitialAdRewardActionCompletedEvent -= OnInterstitialAdRewardActionCompletedEvent;

            mLoadManager.OnDestroy();
        }

        /// <summary>
        /// Maps the state to its Android id as a decimal string, so 123 is sent as "123"; other
        /// states do nothing, and plugin exceptions are logged rather than thrown.
        /// </summary>
        private void ShowGeneral(ShowState state)
        {
            try
            {
                if (state == ShowState.Skippable)
                {
                    InMobiAndroid.showInterstitial(AndroidSkippableId.ToString());
                }
                else if (state == ShowState.Rewardable)
                {
                    InMobiAndroid.showInterstitial(AndroidRewardableId.ToString());
                }
            }
            catch (Exception exception)
            {
                XLog.OutError("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.ShowGeneral(..) - exception found '{0}'!", exception.Message);
            }
        }

        /// <summary>
        /// The id is passed both as a number and as a string, with an empty string and an empty
        /// dictionary for the remaining arguments.
        /// </summary>
        private void LoadGeneral(ShowState state)
        {
            try
            {
                if (state == ShowState.Skippable)
                {
                    InMobiAndroid.loadInterstitial(AndroidSkippableId, AndroidSkippableId.ToString(), string.Empty, new Dictionary<string, string>());
                }
                else if (state == ShowState.Rewardable)
                {
                    InMobiAndroid.loadInterstitial(AndroidRewardableId, AndroidRewardableId.ToString(), string.Empty, new Dictionary<string, string>());
                }
            }
            catch (Exception exception)
            {
                XLog.OutError("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.LoadGeneral(..) - exception found '{0}'!", exception.Message);
            }
        }

        private void RemoveGeneral(ShowState state)
        {
            try
            {
                if (state == ShowState.Skippable)
                {
                    InMobiAndroid.removeInterstitial(AndroidSkippableId.ToString());
                }
                else if (state == ShowState.Rewardable)
                {
                    InMobiAndroid.removeInterstitial(AndroidRewardableId.ToString());
                }
            }
            catch (Exception exception)
            {
                XLog.OutError("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.RemoveGeneral(..) - exception found '{0}'!", exception.Message);
            }
        }

        /// <summary>
        /// Gives false for any other state or when the plugin throws.
        /// </summary>
        private bool IsReadyGeneral(ShowState state)
        {
            try
            {
                if (state == ShowState.Skippable)
                {
                    return InMobiAndroid.getInterstitialState(AndroidSkippableId.ToString());
                }
                else if (state == ShowState.Rewardable)
                {
                    return InMobiAndroid.getInterstitialState(AndroidRewardableId.ToString());
                }
            }
            catch (Exception exception)
            {
                XLog.OutError("[TEMPLATE] [IN] [AD] [INMOBI] InMobiAndroidManager.RemoveGeneral(..) - exception found '{0}'!", exception.Message);
            }

            return false;
        }

        /// <summary>
        /// The plugin's log level is set to DEBUG on every OnInit.
        /// </summary>
        private void EnableLogGeneral()
        {
            InMobiAndroid.setLogLevel(InMobiLogLevel.DEBUG);
        }
    }
}
