/*
 * Connects the Vungle SDK to the template base. OnInit starts it with both platform ids and
 * subscribes to its events. OnDestroy removes those handlers before clearing the SDK's cache and
 * sleep. The playable event sets both show states ready or not ready together. OnShow plays one ad
 * for either state, marked incentivized for any state other than Skippable, and the finish event
 * is turned into a ViewedState.
 */
namespace Alvonor.Templates
{
    using Core;

    using System.Collections.Generic;

    [XType("In.Ad.Vungle")]
    public class XTemplateInAdVungle : XTemplateInAdBase
    {
        [XProperty]
        public string AndroidId { get; set; }

        [XProperty]
        public string IosId { get; set; }

        /// <summary>
        /// Fraction of the ad's length that must be exceeded to count as viewed without reward; 0.1
        /// unless configured, and no range is enforced.
        /// </summary>
        private float mMinimumViwedPart = 0.1f;

        [XProperty]
        public float MinimumViwedPart
        {
            get { return mMinimumViwedPart; }
            set { mMinimumViwedPart = value; }
        }

        protected override bool OnInit()
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [VUNGLE] XTemplateInAdVungle.OnInit");

            Vungle.setLogEnable(false);
            // The third argument is an empty string.
            Vungle.init(AndroidId, IosId, string.Empty);

            Vungle.adPlayableEvent += OnReady;
            Vungle.onAdStartedEvent += OnAdStartedEvent;
            Vungle.onAdFinishedEvent += OnAdFinishedEvent;
            Vungle.onLogEvent += OnLog;

            return true;
        }

        protected override bool OnShow(ShowState state)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [VUNGLE] XTemplateInAdVungle.OnShow");

            if (state == ShowState.Skippable)
            {
                Dictionary<string, object> options = new Dictionary<string, object>();

                Vungle.playAdWithOptions(options);
            }
            else
            {
                Dictionary<string, object> options = new Dictionary<string, object>();
                options["incentivized"] = "YES";

                Vungle.playAdWithOptions(options);
            }

            return true;
        }

        protected override void OnDestroy()
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [VUNGLE] XTemplateInAdVungle.OnDestroy");

            Vungle.adPlayableEvent -= OnReady;
            Vungle.onAdStartedEvent -= OnAdStartedEvent;
            Vungle.onAdFinishedEvent -= OnAdFinishedEvent;
            Vungle.onLogEvent -= OnLog;

            Vungle.clearCache();
            Vungle.clearSleep();
        }

        /// <summary>
        /// The SDK reports a single playable flag, and it is applied to both states.
        /// </summary>
        private void OnReady(bool isready)
        {
            OnReady(ShowState.Skippable, isready);
            OnReady(ShowState.Rewardable, isready);
        }

        /// <summary>
        /// A clicked call to action or a completed view counts as rewarded. Otherwise, with
        /// TotalDuration 30 and the default 0.1 the threshold is 3, so more than 3 watched gives
        /// Viewed and exactly 3 or less gives Unviewed.
        /// </summary>
        private void OnAdFinishedEvent(AdFinishedEventArgs args)
        {
            if (args.WasCallToActionClicked)
            {
                OnViewed(ViewedState.ViewedWithReward);
            }
            else if (args.IsCompletedView)
            {
                OnViewed(ViewedState.ViewedWithReward);
            }
            else if (args.TimeWatched > args.TotalDuration * MinimumViwedPart)
            {
                OnViewed(ViewedState.Viewed);
            }
            else
            {
                OnViewed(ViewedState.Unviewed);
            }
        }

        /// <summary>
        /// Does nothing with the start event; it is added and removed together with the other
        /// handlers.
        /// </summary>
        private void OnAdStartedEvent()
        {

        }
    }
}
