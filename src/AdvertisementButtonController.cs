/*
 * Drives a rewarded-ad button for one of three boosters, enabling it while that booster's stored
 * counter is above zero and running a fade when ads are unavailable. OnEnable reads the counter
 * through Parameter, resets every fade and then calls EnableButton or DisableButton. NoAds starts
 * a fade in which FixedUpdate raises the no-ads text and lowers the buttons over mTimer seconds.
 * Three seconds later, ResetAdsState runs the reverse fade and hides MCollider.
 */
using UnityEngine;
using UnityEngine.UI;
using Mimelix.Common._Project.Unity.Common;

public class AdvertisementButtonController : MonoBehaviour
{
	public ButtonsRewardType RewardType;
	public Image triangle;
	
	private float mTimer = 1;

	[Space(10)]
	[Header("No Ads")]
	public CanvasGroup TextNoAds;
	public CanvasGroup TextMainPhrase;
	public CanvasGroup Buttons;
	public CanvasGroup ButtonClose;
	public Image MCollider;
	bool OnUnvailableAds;
	
	public Button MyButton;
		
	public TemplateUtParameter Parameter
	{
		get
		{
			// Maps RewardType to its stored counter; any other type yields null, so OnEnable needs
			// one of these three.
			if (RewardType == ButtonsRewardType.NudgeReward)
				return GUIWrapper.Instance.ParameterGameplayWatchAdsForNudge;
			else if (RewardType == ButtonsRewardType.UndoReward)
				return GUIWrapper.Instance.ParameterGameplayWatchAdsForUndo;
			else if (RewardType == ButtonsRewardType.ShuffleReward)
				return GUIWrapper.Instance.ParameterGameplayWatchAdsForShuffle;
			return null;
        }
        set { }
	}

	public void NoAds()
	{
		OnUnvailableAds = true;
		MCollider.gameObject.SetActive(true);
	}

	public void DisableButton()
	{
		if (MyButton == null)
			MyButton = GetComponent<Button>();
		// Acts only when the button goes from interactable to disabled, so the ad command runs
		// once per disable, not on every call.
		if (MyButton.interactable) {
			MyButton.interactable = false;
			GUIWrapper.Instance.CommandAdvertisementUserSeeThreeAds.Execute();
			triangle.gameObject.SetActive(false);
		}
	}

	public void EnableButton()
	{
		if (MyButton == null)
			MyButton = GetComponent<Button>();
		if (!MyButton.interactable)
		{
			MyButton.interactable = true;
			triangle.gameObject.SetActive(true);
		}
	}

	public void FixedUpdate()
    {		
		if (OnUnvailableAds)
		{
			// With mTimer 1 and timer 0.25, the no-ads text gets alpha 0.25 and the other groups
			// get 0.75.
			timer += Time.deltaTime;
			TextNoAds.alpha = timer;
			Buttons.alpha = 1 - timer;
			TextMainPhrase.alpha = 1 - timer;			
			ButtonClose.alpha = 1 - timer;			

			if (timer >= mTimer)
			{
				timer = mTimer;
				OnUnvailableAds = false;
				Invoke("ResetAdsState", 3);
			}
		}
		if (OnReset)
		{
			timer -= Time.deltaTime;
			if (timer <= 0)
			{
				timer = 0;
				OnReset = false;
				MCollider.gameObject.SetActive(false);
			}
			TextNoAds.alpha = timer;
			Buttons.alpha = 0 + (1 - timer);
			TextMainPhrase.alpha = 0 + (1 - timer);
			ButtonClose.alpha = 0 + (1 - timer);
		}
	}

	float timer;
	bool OnReset;
	void ResetAdsState()
    {
		OnReset = true;
		timer = mTimer;
	}

	void ResetAll()
    {
		timer = 0;
		OnReset = false;
		OnUnvailableAds = false;

		TextNoAds.alpha = 0;
		Buttons.alpha = 1;
		TextMainPhrase.alpha = 1;		
		ButtonClose.alpha = 1;
		MCollider.gameObject.SetActive(false);
	}

    void OnEnable()
    {
        if (MyButton == null)
            MyButton = GetComponent<Button>();
        
		if (RewardType == ButtonsRewardType.EmptyReward)
			RewardType = ButtonsRewardType.UndoReward;
        
		// Text containing the letter a is replaced by 4 first; int.Parse then throws on any other
		// non-integer text.
		if (Parameter.Value.ToString().Contains("a"))
			Parameter.Value = 4;
		
		var count = int.Parse(Parameter.Value.ToString());

		ResetAll();
		
		if (count > 0)
			EnableButton();
		else
			DisableButton();
	}
}
