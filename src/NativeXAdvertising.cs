/*
 * A MonoBehaviour that drives the NativeX ad SDK directly. Start builds iOS and Android
 * configurations from the constants below and initializes NativeXCore, while the enable and
 * disable hooks subscribe and unsubscribe handlers on NativeXHandler's static events. Once the SDK
 * reports initialization, five placements are fetched. didAdLoad then sets a loaded flag for each
 * placement, and each public ShowAdvertising method shows its placement only when that flag is
 * set. An expired ad triggers a new fetch of the same placement.
 */
using UnityEngine;

public class NativeXAdvertising : MonoBehaviour
{
	private const int APP_ID_iOS = 28268;
	private const int APP_ID_Android = 28269;
	private const string APP_NAME = "Puxers";
	private const string PACKAGE_NAME = "com.prirator.puxers";
	private const string DISPLAY_NAME = "Puxers";

	private string PUB_USER_ID = string.Empty;

	#region Private members

	private bool _isGameLaunchScreenLoaded;
	private bool _isMenuLoaded;
	private bool _isLevelLoaded;
	private bool _isStoreLoaded;
	private bool _isPlayerLoaded;
	#endregion

	void Start()
	{
		NativeXiOS iOS = new NativeXiOS(APP_ID_iOS, APP_NAME);
		NativeXAndroid android = new NativeXAndroid(APP_ID_Android, PUB_USER_ID);
		NativeXCore.useGenericRedemptionAlerts = true;
		NativeXCore.initialization(android, iOS);

		OnEnable();
	}

	void OnEnable()
	{
		NativeXHandler.e_didSDKinitialize += didSDKInitialize;
		NativeXHandler.e_rewardTransferred += rewardTransferred;

		OnEnable_Ads();
	}

	void OnDisable()
	{
		NativeXHandler.e_didSDKinitialize -= didSDKInitialize;
		NativeXHandler.e_rewardTransferred -= rewardTransferred;

		OnDisable_Ads();
	}

	private void didSDKInitialize(bool result)
	{
		// The result argument is not read; all five placements are requested on each
		// initialization callback.
		NativeXCore.fetchAd(NativeXAdPlacement.GAMELAUNCH);
		NativeXCore.fetchAd(NativeXAdPlacement.MAINMENU);
		NativeXCore.fetchAd(NativeXAdPlacement.LEVELFAILED);
		NativeXCore.fetchAd(NativeXAdPlacement.STOREOPEN);
		NativeXCore.fetchAd(NativeXAdPlacement.PLAYERGENERATED);
	}

	private void rewardTransferred(NativeXRewardData rewardData)
	{
		// Logs each reward in the batch while summing the amounts.
		double totalReward = 0.0;
		foreach (NativeXReward reward in rewardData)
		{
			Debug.Log("Reward found - rewarName:" + reward.RewardName + " rewardId: " + reward.RewardId + " amount: " + reward.Amount);
			totalReward += reward.Amount;
		}
	}

	#region Launch Screen

	public void ShowAdvertisingFullscreen()
	{
		// The loaded flags start false and are set only by didAdLoad, so nothing is shown before
		// the matching placement has loaded.
		if (_isPlayerLoaded)
		{
			NativeXCore.showReadyAd(NativeXAdPlacement.PLAYERGENERATED);
		}
	}
	#endregion

	#region Multiple offers

	public void ShowAdvertisingMultipleOffers()
	{
		if (_isStoreLoaded)
		{
			NativeXCore.showReadyAd(NativeXAdPlacement.STOREOPEN);
		}
	}
	#endregion

	#region Main Menu Advertising
	public void ShowAdvertisingMenu()
	{
		if (_isMenuLoaded)
		{
			NativeXCore.showReadyAd(NativeXAdPlacement.MAINMENU);
		}
	}
	#endregion

	#region Level Failed Advertising

	public void ShowAdvertisingLevelFailed()
	{
		if (_isLevelLoaded)
			NativeXCore.showReadyAd(NativeXAdPlacement.LEVELFAILED);
	}

	#endregion

	#region NativeX Handler

	void OnEnable_Ads()
	{
		NativeXHandler.e_didAdLoad += didAdLoad;
		NativeXHandler.e_noAdLoaded += noAdLoaded;
		NativeXHandler.e_actionCompleted += actionComplete;
		NativeXHandler.e_actionFailed += actionFailed;
		NativeXHandler.e_userLeavingApplication += userLeavingApplication;
		NativeXHandler.e_adDidExpire += adDidExpire;
		NativeXHandler.e_willPlayAudio += adWillPlayAudio;
	}

	void OnDisable_Ads()
	{
		// Must mirror OnEnable_Ads handler for handler, because the events are static and a
		// handler left attached would keep this behaviour referenced.
		NativeXHandler.e_didAdLoad -= didAdLoad;
		NativeXHandler.e_noAdLoaded -= noAdLoaded;
		NativeXHandler.e_actionCompleted -= actionComplete;
		NativeXHandler.e_actionFailed -= actionFailed;
		NativeXHandler.e_userLeavingApplication -= userLeavingApplication;
		NativeXHandler.e_adDidExpire -= adDidExpire;
		NativeXHandler.e_willPlayAudio -= adWillPlayAudio;
	}

	void didAdLoad(string placement)
	{
		// Maps the placement string reported by the SDK to its loaded flag; placements not listed
		// here are ignored.
		if (placement == NativeXAdPlacement.GAMELAUNCH)
		{
			_isGameLaunchScreenLoaded = true;
		}
		else if (placement == NativeXAdPlacement.MAINMENU)
		{
			_isMenuLoaded = true;
		}
		else if (placement == NativeXAdPlacement.STOREOPEN)
		{
			_isStoreLoaded = true;
		}
		else if (placement == NativeXAdPlacement.LEVELFAILED)
		{
			_isLevelLoaded = true;
		}
		else if (placement == NativeXAdPlacement.PLAYERGENERATED)
		{
			_isPlayerLoaded = true;
		}
	}

	/// <summary>
	/// The empty handlers are still subscribed in OnEnable_Ads. Removing one means removing it from
	/// both the subscribe and the unsubscribe lists.
	/// </summary>
	void noAdLoaded(string placement)
	{
	}

	void actionComplete(string placement)
	{
	}

	void actionFailed(string placement)
	{
	}

	void userLeavingApplication(bool focus)
	{
	}

	void adDidExpire(string placement)
	{
		// Requests a fresh ad for the same placement; its loaded flag is left as it was.
		NativeXCore.fetchAd(placement);
	}

	void adWillPlayAudio(bool willPlayAudio)
	{
	}
	#endregion
}
