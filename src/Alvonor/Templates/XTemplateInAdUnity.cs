/*
 * Shows Unity Ads for the Skippable and Rewardable states, each mapped to a configured zone.
 * OnInit fails when the platform does not support Unity Ads. Otherwise it starts the SDK with
 * AndroidId and test mode off, and launches one coroutine per zone that reports that state ready.
 * Each coroutine's handle is cleared by its last step and destroyed in OnDestroy. OnShow frees
 * memory, plays the zone's ad and turns the SDK result into a ViewedState.
 */
namespace Alvonor.Templates
{
    using Core;
    using Core.Linq;

    using UnityEngine.Advertisements;
    using UnityEngine;

    using System;

    using UnityEngine.SceneManagement;

    [XType("In.Ad.Unity")]
    public class XTemplateInAdUnity : XTemplateInAdBase
    {
        [XProperty]
        public string AndroidId { get; set; }

        [XProperty]
        public string IosId { get; set; }

        [XProperty]
        public bool IsTestMode { get; set; }

        [XProperty]
        public string SkippableZone { get; set; }

        [XProperty]
        public string RewardableZone { get; set; }

        /// <summary>
        /// Handles of the pending zone checks; each is null when no check for that zone is running.
        /// </summary>
        private XCoroutine.ICoroutineHandler mInitSkippableZoneCoroutine;
        private XCoroutine.ICoroutineHandler mInitRewardableZoneCoroutine;

        public override bool IsReady(ShowState state)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [UNITY] XTemplateInAdUnity.IsReady");

            if (base.IsReady(state))
            {
                // Any state other than Skippable uses RewardableZone.
                string zoneId = (state == ShowState.Skippable) ? SkippableZone : RewardableZone;

                return Advertisement.IsReady(zoneId);
            }

            return false;
        }

        protected override bool OnInit()
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [UNITY] XTemplateInAdUnity.OnInit");

            if (!Advertisement.isSupported)
            {
                XLog.OutError("[TEMPLATE] [IN] [AD] [UNITY] XTemplateInAdUnity.OnInit(..) - Unity Ads is not supported!");

                return false;
            }

            Advertisement.debugLevel = Advertisement.DebugLevel.NONE;
            // Initialize receives AndroidId and false for test mode.
            Advertisement.Initialize(AndroidId, false);

            // The null check keeps a repeated OnInit from starting a second check for a zone whose
            // first is still running. The chain runs While steps on Advertisement.isInitialized
            // and then on the zone's IsReady, then the action that reports the state ready, then
            // one that sets the handle back to null so a later OnInit can start a new check.
            if (mInitSkippableZoneCoroutine == null)
            {
                mInitSkippableZoneCoroutine = XCoroutine.Invoke(XCoroutine
                    .Action(XCoroutine.Action(XCoroutine.While(XCoroutine
                        .While(XCoroutine.Create(), () => Advertisement.isInitialized), () => Advertisement.IsReady(SkippableZone)), () =>
                    {
                        OnReady(ShowState.Skippable, true);
                    }),
                    () =>
                    {
                        mInitSkippableZoneCoroutine = null;
                    }));
            }

            if (mInitRewardableZoneCoroutine == null)
            {
                mInitRewardableZoneCoroutine = XCoroutine.Invoke(XCoroutine
                    .Action(XCoroutine.Action(XCoroutine.While(XCoroutine
                        .While(XCoroutine.Create(), () => Advertisement.isInitialized), () => Advertisement.IsReady(RewardableZone)), () =>
                    {
                        OnReady(ShowState.Rewardable, true);
                    }),
                    () =>
                    {
                        mInitRewardableZoneCoroutine = null;
                    }));
            }

            return true;
        }

        protected override bool OnShow(ShowState state)
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [UNITY] XTemplateInAdUnity.OnShow");

            // A forced collection of every generation and Resources.UnloadUnusedAssets run before
            // every show, for either state.
            GC.Collect(2, GCCollectionMode.Forced);
            Resources.UnloadUnusedAssets();

            Advertisement.Show((state == ShowState.Skippable) ? SkippableZone : RewardableZone, new ShowOptions()
            {
                resultCallback = (ShowResult result) =>
                {
                    // Failed and any unlisted result count as Unviewed, Skipped as Viewed, and
                    // Finished as ViewedWithReward.
                    if (result == ShowResult.Failed)
                    {
                        OnViewed(ViewedState.Unviewed);
                    }
                    else if (result == ShowResult.Skipped)
                    {
                        OnViewed(ViewedState.Viewed);
                    }
                    else if (result == ShowResult.Finished)
                    {
                        OnViewed(ViewedState.ViewedWithReward);
                    }
                    else
                    {
                        OnViewed(ViewedState.Unviewed);
                    }
                }
            });

            return true;
        }

        /// <summary>
        /// Stops pending zone checks; states already reported ready are not reset here.
        /// </summary>
        protected override void OnDestroy()
        {
            XLog.Out("[TEMPLATE] [IN] [AD] [UNITY] XTemplateInAdUnity.OnDestroy");

            if (mInitSkippableZoneCoroutine != null)
            {
                mInitSkippableZoneCoroutine.Destroy();
                mInitSkippableZoneCoroutine = null;
            }

            if (mInitRewardableZoneCoroutine != null)
            {
                mInitRewardableZoneCoroutine.Destroy();
                mInitRewardableZoneCoroutine = null;
            }
        }
    }
}
