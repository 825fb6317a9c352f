/*
 * Sets a share button as clickable or not when it is enabled, based on a stored boolean that
 * depends on the button's reward type.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareButtonController : MonoBehaviour 
{
	public ButtonsRewardType RewardType;
	public Button MyButton = null;

	/// <summary>
	/// Returns null for any reward type other than the three listed, and writes are ignored.
	/// </summary>
	public TemplateUtParameter Parameter
	{
		get 
		{
			if (RewardType == ButtonsRewardType.NudgeReward)
			{
				return GUIWrapper.Instance.ParameterGameplayShareForNudge;
			}
			if (RewardType == ButtonsRewardType.UndoReward)
			{
				return GUIWrapper.Instance.ParameterGameplayShareForUndo;
			}
			if (RewardType == ButtonsRewardType.ShuffleReward)
			{
				return GUIWrapper.Instance.ParameterGameplayShareForShuffle;
			}
			return null;
		}

		set { }
	}

	public void DisableButton()
	{
		if (MyButton == null)
		{
			MyButton = this.GetComponent<Button>();
		}

		if (MyButton.interactable == true)
		{
			MyButton.interactable = false;
		}
	}

	public void EnableButton()
	{
		if (MyButton == null)
		{
			MyButton = this.GetComponent<Button>();
		}

		if (MyButton.interactable != true)
		{
			MyButton.interactable = true;
		}
	}

	void OnEnable()
	{
		if (MyButton == null)
		{
			MyButton = this.GetComponent<Button>();
		}

		// An unset type becomes UndoReward, so the Parameter read below returns the undo
		// parameter.
		if (RewardType == ButtonsRewardType.None)
		{
			RewardType = ButtonsRewardType.UndoReward;
		}

		// A false value leaves the button clickable, and a true value disables it.
		if (!Parameter.ValueAsBoolean)
		{
			EnableButton();
		}
		else
		{
			DisableButton();
		}
	}
}
