/*
 * A template that runs the NativeX ad lifecycle for the advertiser expression commands. OnSetup
 * reads its storage, onreward and reward attributes and then calls Initialize. Initialize spawns
 * the NativeXHandler object, takes the platform configurations from the Android and iOS templates
 * and starts the SDK. After the SDK reports success, the offers and banner placements are fetched
 * and rewards are polled. SDK events change IsOffersReady and IsBannerReady, and their setters
 * raise the fetch started and finished events on each change. ShowBanner and ShowOffers display a
 * placement only when it is ready and then mark it not ready until the next load.
 */
using System;
using System.Net.NetworkInformation;
using UnityEngine;
using UnityEngine.Analytics;

public class TemplateAdvertiserInitialize : TemplateBase
{
	#region Constants

	private const string ADVERTIZER_BLOCKED = "Advertizer.Blocked";
	private const float REWARDS_POLING_SECONDS = 10f;
	private const float RE_INITIALIZE_SECONDS = 60f;

	#endregion

	#region Private members

	private TemplateUtStorage mStorage;
	private IExpression mOnReward;
	private TemplateUtParameter mReward;

	private bool mIsBannerReady;
	private bool mIsOffersReady;

	#endregion

	#region TemplateBase overrides

	public override void OnSetup(UTXmlParser.Tag tag)
	{
        Debug.Log("IT IS START OF TemplateAdvertiserInitialize __________");
		
			// storage names a TemplateUtStorage that holds the blocked flag. The key is created as
			// false only when it is absent, so an existing value is kept.
			UTXmlParser.Attribute attributeStorage = tag.FindAttribute("storage");
			if (attributeStorage != null)
			{
				mStorage = TemplateRoot.Instance.FindTemplate<TemplateUtStorage>(attributeStorage.Value);
	
				if (mStorage.HasKey(ADVERTIZER_BLOCKED) == false)
					mStorage.SetValue(ADVERTIZER_BLOCKED, false);	
			}
			UTXmlParser.Attribute attributeOnReward = tag.FindAttribute("onreward");
			if (attributeOnReward != null)
			{
				// onreward is an expression run after every reward batch. reward names a numeric
				// parameter that receives the summed amount.
				mOnReward = Expression.Create(this, attributeOnReward.Value);
			}
			UTXmlParser.Attribute attributeReward = tag.FindAttribute("reward");
			if (attributeReward != null)
			{
				mReward = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(attributeReward.Value);
			}

			Initialize();
	}

	#endregion

	#region Properties

	public bool IsInitialized { get; private set; }

	public bool IsBlocked
	{
		// Without storage the flag reads false and writes are dropped. The stored value is unboxed
		// as bool.
		get	{ return mStorage && (bool)mStorage.GetValue(ADVERTIZER_BLOCKED); }
		set { if (mStorage) mStorage.SetValue(ADVERTIZER_BLOCKED, value); }
	}

	public bool IsBannerReady
	{
		get
		{
			return mIsBannerReady;
		}
		private set
		{
			// Only real transitions notify. A change from true to false raises
			// OnBannerFetchStarted, a change from false to true raises OnBannerFetchFinished, and
			// assigning the current value does nothing. For example, ShowBanner moves true to
			// false and so announces a new fetch, and didAdLoad moves it back and announces the
			// finish.
			if (mIsBannerReady == value)
				return;

			bool currentState = mIsBannerReady;
			bool newState = value;
			mIsBannerReady = value;

			if (currentState == true && newState == false && OnBannerFetchStarted != null)
				OnBannerFetchStarted();
			if (currentState == false && newState == true && OnBannerFetchFinished != null)
				OnBannerFetchFinished();
		}
	}

	public bool IsOffersReady
	{
		get
		{
			return mIsOffersReady;
		}
		private set
		{
			// Follows the same transition rule as IsBannerReady, applied to the offers placement.
			if (mIsOffersReady == value)
				return;

			bool currentState = mIsOffersReady;
			bool newState = value;
			mIsOffersReady = value;

			if (currentState == true && newState == false && OnOffersFetchStarted != null)
				OnOffersFetchStarted();
			if (currentState == false && newState == true && OnOffersFetchFinished != null)
				OnOffersFetchFinished();
		}
	}
	

	#endregion

	#region Public Methods

	public event Action OnBannerFetchStarted;
	public event Action OnBannerFetchFinished;
	public event Action OnOffersFetchStarted;
	public event Action OnOffersFetchFinished;

	/// <summary>
	/// The banner uses the PLAYERGENERATED placement. Clearing the flag after showing stops a
	/// second show before another ad has loaded.
	/// </summary>
	public void ShowBanner()
	{
		if(IsBannerReady)
		{
			NativeXCore.showReadyAd(NativeXAdPlacement.PLAYERGENERATED);
			IsBannerReady = false;
		}
	}

	/// <summary>
	/// Offers use the STOREOPEN placement and are cleared in the same way after showing.
	/// </summary>
	public void ShowOffers()
	{
		if(IsOffersReady)
		{
			NativeXCore.showReadyAd(NativeXAdPlacement.STOREOPEN);
			IsOffersReady = false;
		}
	}

	#endregion


	#region Registrations

	void OnEnable()
	{
		NativeXHandler.e_didSDKinitialize += didSDKInitialize;
		NativeXHandler.e_rewardTransferred += rewardTransferred;
		NativeXHandler.e_didAdLoad += didAdLoad;
		NativeXHandler.e_noAdLoaded += noAdLoaded;
		NativeXHandler.e_actionCompleted += actionComplete;
		NativeXHandler.e_actionFailed += actionFailed;
		NativeXHandler.e_userLeavingApplication += userLeavingApplication;
		NativeXHandler.e_adDidExpire += adDidExpire;
		NativeXHandler.e_willPlayAudio += adWillPlayAudio;
		// A network availability change reruns OnStart through OnCheckNetwork.
		NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
	}

	private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
	{
		OnCheckNetwork();
	}

	private void OnCheckNetwork()
	{
		OnStart();
	}

	void OnDisable()
	{
		NativeXHandler.e_didSDKinitialize -= didSDKInitialize;
		NativeXHandler.e_rewardTransferred -= rewardTransferred;
		NativeXHandler.e_didAdLoad -= didAdLoad;
		NativeXHandler.e_noAdLoaded -= noAdLoaded;
		NativeXHandler.e_actionCompleted -= actionComplete;
		NativeXHandler.e_actionFailed -= actionFailed;
		NativeXHandler.e_userLeavingApplication -= userLeavingApplication;
		NativeXHandler.e_adDidExpire -= adDidExpire;
		NativeXHandler.e_willPlayAudio -= adWillPlayAudio;
		NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
	}

	#endregion	
	
	#region Private Methods

	private void Initialize()
	{
		// Creates a GameObject carrying NativeXHandler, the type that declares the static events
		// subscribed in OnEnable.
		GameObject oNativeX = new GameObject("NativeXHandler", typeof(NativeXHandler));
		oNativeX.SetActive(true); // This object gets DontDestroyed on load and awake to add the NativeX ad view controller to the view hierarchy.

		// TemplateAdvertiserAndroid and TemplateAdvertiserIos must already be set up, because
		// their configurations are read without a null check.
		NativeXAndroid android = TemplateRoot.Instance.FindTemplate<TemplateAdvertiserAndroid>().NativeXAndroid;
		NativeXiOS iOS = TemplateRoot.Instance.FindTemplate<TemplateAdvertiserIos>().NativeXiOS;
		NativeXCore.useGenericRedemptionAlerts = false;
		NativeXCore.initialization(android, iOS);

		//Initialization
		IsInitialized = false;
		// Setting both flags to false raises a fetch started event only for a flag that was true
		// before, as on a re-initialization.
		IsBannerReady = false;
		IsOffersReady = false;

	}

	private void didSDKInitialize(bool result)
	{
		// On failure, Initialize is scheduled again by name after RE_INITIALIZE_SECONDS (60 s),
		// and this callback then runs again with the new result.
		if(result)
		{
			IsInitialized = true;

			NativeXCore.fetchAd(NativeXAdPlacement.STOREOPEN);
			IsOffersReady = false;
			NativeXCore.fetchAd(NativeXAdPlacement.PLAYERGENERATED);
			IsBannerReady = false;
			// The reward polling loop starts only after a successful initialization.
			CheckForRewards();
		}
		else
			Invoke("Initialize", RE_INITIALIZE_SECONDS);
	}

	private void rewardTransferred(NativeXRewardData rewardData)
	{
		double totalReward = 0.0;
		foreach (NativeXReward reward in rewardData)
		{
			Debug.Log("Reward found - rewarName:" + reward.RewardName + " rewardId: " + reward.RewardId + " amount: " + reward.Amount);
			totalReward += reward.Amount;
		}

		if (mReward != null)
		{
			// The summed total is cast to the parameter's type, and integers truncate. Rewards of
			// 1.5 and 1.2 add 2 to an integer parameter (2.7 truncated) but 2.7 to a float one.
			if (mReward.IsInteger)
				mReward.Value = mReward.ValueAsInteger + (int)totalReward;
			else if (mReward.IsFloat)
				mReward.Value = mReward.ValueAsFloat + (float)totalReward;
		}

		// onreward
		if (mOnReward != null)
		{
			// onreward runs after the reward parameter has been updated, so the expression can
			// read the new value.
			mOnReward.Execute();
		}

		Debug.LogFormat("Reward total is: {0}", totalReward);
	}

	private void didAdLoad(string placement)
	{
		if (placement == NativeXAdPlacement.STOREOPEN)
		{
			IsOffersReady = true;
		}
		else if (placement == NativeXAdPlacement.PLAYERGENERATED)
		{
			IsBannerReady = true;
		}
	}

	private void noAdLoaded(string placement)
	{

		// No ad, a completed action, a failed action and an expiry are all handled the same way.
		// The placement is marked not ready, which raises its fetch started event, and it is
		// requested again.
		if (placement == NativeXAdPlacement.STOREOPEN)
		{
			IsOffersReady = false;
			NativeXCore.fetchAd(NativeXAdPlacement.STOREOPEN);
		}
		else if (placement == NativeXAdPlacement.PLAYERGENERATED)
		{
			IsBannerReady = false;
			NativeXCore.fetchAd(NativeXAdPlacement.PLAYERGENERATED);
		}
	}

	private void actionComplete(string placement)
	{
		if (placement == NativeXAdPlacement.STOREOPEN)
		{
			IsOffersReady = false;
			NativeXCore.fetchAd(NativeXAdPlacement.STOREOPEN);
		}
		else if (placement == NativeXAdPlacement.PLAYERGENERATED)
		{
			IsBannerReady = false;
			NativeXCore.fetchAd(NativeXAdPlacement.PLAYERGENERATED);
		}
	}

	private void actionFailed(string placement)
	{
		if (placement == NativeXAdPlacement.STOREOPEN)
		{
			IsOffersReady = false;
			NativeXCore.fetchAd(NativeXAdPlacement.STOREOPEN);
		}
		else if (placement == NativeXAdPlacement.PLAYERGENERATED)
		{
			IsBannerReady = false;
			NativeXCore.fetchAd(NativeXAdPlacement.PLAYERGENERATED);
		}
	}

	private void userLeavingApplication(bool focus)
	{
	}

	private void adDidExpire(string placement)
	{
		if (placement == NativeXAdPlacement.STOREOPEN)
		{
			IsOffersReady = false;
			NativeXCore.fetchAd(NativeXAdPlacement.STOREOPEN);
		}
		else if (placement == NativeXAdPlacement.PLAYERGENERATED)
		{
			IsBannerReady = false;
			NativeXCore.fetchAd(NativeXAdPlacement.PLAYERGENERATED);
		}
	}

	private void adWillPlayAudio(bool willPlayAudio)
	{
	}

	// Only used for virtual currency grant/systems - NativeX cannot grant rewards for web checkout offers
	private void CheckForRewards()
	{
		// Redeems pending rewards and reschedules itself every REWARDS_POLING_SECONDS (10 s).
		NativeXCore.redeemRewards();
		Invoke("CheckForRewards", REWARDS_POLING_SECONDS);
	}
	#endregion
}
