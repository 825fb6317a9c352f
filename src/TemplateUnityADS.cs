/*
 * Drives Unity Ads from a template tag. OnSetup reads the app id, storage, reward parameter,
 * expressions, test mode and rewarded-video limits, initializes the Advertisement API when needed,
 * and creates an AdsShowController. ShowAdvertisement plays a plain ad unless the storage flag
 * blocks ads or the controller is still waiting. ShowAdvertisementRewarded plays a rewarded video
 * and, on a finished result, adds mCountReward to the reward parameter and runs the reward
 * expression chosen by adsButton. AdsShowController counts rewarded views and, after the
 * configured count, holds back plain ads until the block time has passed.
 */
using System;
using Alvonor.Core;
using UnityEngine;
using UTXmlParser;
using UnityEngine.Advertisements;

public enum ADSButton
{
		Default,
		Shake,
		Shuffle,
		UNDO
}

public class TemplateUnityADS : TemplateBase
{
	const string ADVERTIZER_BLOCKED = "Advertizer.Blocked";

	[HideInInspector]
	public ADSButton adsButton  = ADSButton.Default;
	[HideInInspector]
	public int applicationId;

	[HideInInspector]
	public TemplateUtParameter mTemplateParameter;

	[HideInInspector]
	public IExpression mOnReward;
	[HideInInspector]
	public IExpression mOnRewardShake;
	[HideInInspector]
	public IExpression mOnRewardShuffle;
	[HideInInspector]
	public int mCountReward;


	IExpression onRewardedAdsPlayAction;
	IExpression onAdsPlayAction;
	[HideInInspector]
	public IExpression mOnNonAvaliable;

	private TemplateUtStorage mStorage;

	AdsShowController adsShowController;

	bool IsTestMode = true;

	public override void OnSetup(Tag tag)
	{
		base.OnSetup(tag);
		var applicationIdAttribute = tag.FindAttribute("androidapplicationid");
		if (applicationIdAttribute != null) {
			applicationId = applicationIdAttribute.Value.AsInteger().Value;
		}
		var storageAttribute = tag.FindAttribute("storage");
		if (storageAttribute != null) {
			mStorage =  TemplateRoot.Instance.FindTemplate<TemplateUtStorage>(storageAttribute.Value);	
			// A storage without the key gets the blocked flag set to false; when the key exists,
			// the stored flag is left unchanged and only a PlayerPrefs entry is written.
			if (!mStorage.HasKey(ADVERTIZER_BLOCKED)) {
				mStorage.SetValue(ADVERTIZER_BLOCKED, false);
			} else
				PlayerPrefs.SetString(ADVERTIZER_BLOCKED, "false");
		}

		var rewardAttribute = tag.FindAttribute("reward");
		if (rewardAttribute != null)
			mTemplateParameter = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(rewardAttribute.Value);


		var countRewardAttribute = tag.FindAttribute("countreward");
		if (countRewardAttribute != null)
			mCountReward = countRewardAttribute.Value.AsInteger().Value;

		var onRewardAttribute = tag.FindAttribute("onreward");
		if (onRewardAttribute != null)
			mOnReward = Expression.Create(this, onRewardAttribute.Value);

		var shuffleAttribute = tag.FindAttribute("shuffle");
		if (shuffleAttribute != null)
			mOnRewardShuffle = Expression.Create(this, shuffleAttribute.Value);
		else
			XLog.OutError("balaaanfbodfnbdoflk");

		var shakeAttribute = tag.FindAttribute("shake");
		if (shakeAttribute != null)
			mOnRewardShake = Expression.Create(this, shakeAttribute.Value);


		var OnNonAdsAttribute = tag.FindAttribute("onnonavaliable");
		if (OnNonAdsAttribute != null)
			mOnNonAvaliable = Expression.Create(this, OnNonAdsAttribute.Value);

		var isTestModeAttribute = tag.FindAttribute("testmode");
		// Test mode depends only on whether the attribute is present, whatever its value.
		if (isTestModeAttribute != null)
			IsTestMode = true;
		else
			IsTestMode = false;

		if (!Advertisement.isInitialized && Advertisement.isSupported) {
			// The id is passed as its decimal string; initialization is skipped when already done
			// or on unsupported platforms.
			Advertisement.Initialize(applicationId.ToString(), IsTestMode);
		}

		var countRewardedBlock = 0;
		var rewardedBlock = tag.FindAttribute("rewardedBlock");
		if (rewardedBlock != null)
			countRewardedBlock = rewardedBlock.Value.AsInteger().Value;

		TimeSpan timeRewaredBlock = new TimeSpan(0);
		var timeBlock = tag.FindAttribute("timeBlock");
		// A missing or unparsable "timeBlock" leaves a zero span, so the wait after the limit is
		// reached ends almost at once.
		if (timeBlock != null)
			TimeSpan.TryParse(timeBlock.Value.ToString(), out timeRewaredBlock);
		adsShowController = new AdsShowController(countRewardedBlock, timeRewaredBlock);

		var onRewardedAdsPlayAttribute = tag.FindAttribute("rewardedAdAction");
		if (onRewardedAdsPlayAttribute != null) {
			onRewardedAdsPlayAction = Expression.Create(this, onRewardedAdsPlayAttribute.Value);
		}

		var onAdsPlayActionAttribute = tag.FindAttribute("adAction");
		if (onAdsPlayActionAttribute != null) {
			onAdsPlayAction = Expression.Create(this, onAdsPlayActionAttribute.Value);
		}
	}

	public void ShowAdvertisement()
	{
		// Requires the "storage" attribute, because mStorage is set in OnSetup only when it is
		// present.
		if (mStorage.GetValue(ADVERTIZER_BLOCKED).AsBoolean())
			return;

		// CheckTimer also reopens showing once the wait has passed, so the ad plays on that same
		// call.
		if (adsShowController.IsEnableShow) {			
			AdvertisementShow();
		} else	if (adsShowController.CheckTimer()) {
			AdvertisementShow();
		}

	}

	void AdvertisementShow()
	{

		if (onAdsPlayAction != null)
			onAdsPlayAction.Execute();
		ShowOptions options = new ShowOptions();
		options.resultCallback = result => {		
			XLog.Out(result.ToString());
		};

		// A null placement id requests the default placement.
		Advertisement.Show(null, options); // default = video
	}
		
	public void ShowAdvertisementRewarded() {

		// Readiness is checked on the default placement, while the video is shown on
		// "rewardedVideoZone".
		if (!Advertisement.IsReady(null)) {
			if (mOnNonAvaliable != null) {
				mOnNonAvaliable.Execute();
			}
			return;
		}

		// The view is counted before the video plays, so a video that is not finished still counts
		// towards the limit.
		adsShowController.ShowRewarded();

		if (onRewardedAdsPlayAction != null) {
			onRewardedAdsPlayAction.Execute();
		}
	
		Advertisement.Show("rewardedVideoZone", new ShowOptions {
			resultCallback = result => {
				// Only the "Finished" result grants a reward; any other result leaves everything
				// unchanged.
				if (result.ToString() == "Finished") {
					if (mTemplateParameter != null) {
						// Example: a parameter at 3 with countreward 2 becomes 5.
						mTemplateParameter.Value = mTemplateParameter.ValueAsInteger + mCountReward;
					}
					if (mOnReward != null) {
						// Any reward expression runs only when mOnReward exists. Shake runs only
						// the shake expression, while Shuffle runs mOnReward and then the shuffle
						// expression through a 0.01 timer.
						if (adsButton == ADSButton.Default || adsButton == ADSButton.UNDO) {
							mOnReward.Execute();
						} else if (adsButton == ADSButton.Shake) {
							mOnRewardShake.Execute();
							adsButton  = ADSButton.UNDO;
						} else {
							mOnReward.Execute();
							OtherPauseController.Instance.InvokeTimer(gameObject, Shuffle, 0.01f);
						}
					}
				}
			}
		});
	}

	public void BlockAdvertisement()  {
		if (mStorage.GetValue(ADVERTIZER_BLOCKED).AsBoolean())
			return;

		mStorage.SetValue(ADVERTIZER_BLOCKED, true);
	}

	void Shuffle(){
		mOnRewardShuffle.Execute();
		adsButton  = ADSButton.UNDO;
	}
}

/// <summary>
/// Limits plain ads after rewarded videos. Every rewardedCount-th rewarded view disables showing
/// and sets a UTC deadline waitTimeRewarded ahead, and CheckTimer re-enables showing once that
/// deadline has passed. A count of zero or less turns the limit off.
/// </summary>
public class AdsShowController {	
	int showRewardedVideoCountLock;
	int currentRewardedVideoCount ;

	TimeSpan waitTimeRewarded;
	DateTime needDateTime; 

	public AdsShowController(int rewardedCount, TimeSpan timeRw) {
		showRewardedVideoCountLock = rewardedCount;
		waitTimeRewarded = timeRw;
		IsEnableShow = true;
	}

	public bool IsEnableShow { get; private set; }

	public void ShowRewarded() {
		if (showRewardedVideoCountLock > 0) {
			currentRewardedVideoCount++;
			// Example: with a limit of 3, the third call disables showing until now plus the wait,
			// and the counter restarts at 0.
			if (currentRewardedVideoCount >= showRewardedVideoCountLock) {
				IsEnableShow = false;
				needDateTime = DateTime.UtcNow + waitTimeRewarded;
				currentRewardedVideoCount = 0;
			}
		}		
	}

	public bool CheckTimer() {
		XLog.Out("Check timer");
		if (!IsEnableShow) {
			if (DateTime.UtcNow > needDateTime) {
				IsEnableShow = true;
				return true;
			} else
				return false;
		} else {
			return true;
		}
	}
}
