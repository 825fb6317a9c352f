/*
 * Switches a reward panel between its ad and share buttons and a no-internet description, and
 * publishes its reward type to GUIController while enabled. Calling CheckInternet without
 * arguments starts a polling loop in which SetConnection shows the buttons or the description and
 * then schedules the next check.
 */
using Mimelix.Common._Project.Unity.Common;
using UnityEngine;

public class InternetConnectionController : MimelixMonoBehaviour
{
    public ButtonsRewardType RewardType;

    public AdvertisementButtonController AdsButton;
    public ShareButtonController ShareButton;

    public GameObject Buttons;
    public GameObject DescriptionInternet;

    private void OnEnable()
    {
        GUIController.Instance.RewardType = RewardType;
        SetEnableButtons();
    }

    private void OnDisable()
    {
        GUIController.Instance.RewardType = ButtonsRewardType.EmptyReward;
        CancelInvoke("SetEnableButtons");
    }

    public void CheckInternet(System.Action<bool> action)
    {
        Lib.CheckInternetConnection(this, action);
    }

    public void CheckInternet()
    {
        Lib.CheckInternetConnection(this, SetConnection);
    }

    private void SetConnection(bool isConnect)
    {
        if (isConnect) SetEnableButtons();
        else SetEnableDescription();
        // Polls every second while online and every 0.1 seconds while offline.
        Invoke("CheckInternet", isConnect ? 1f : 0.1f);
    }

    public void SetEnableButtons()
    {
        AdsButton.RewardType = RewardType;
        ShareButton.RewardType = RewardType;
        Buttons.SetActive(true);
        DescriptionInternet.SetActive(false);
    }

    public void SetEnableDescription()
    {
        // If the description is already showing, a restore is pending, so no second four-second
        // Invoke is queued.
        if (DescriptionInternet.activeSelf) return;

        Buttons.SetActive(false);
        DescriptionInternet.SetActive(true);

        Invoke("SetEnableButtons", 4.0f);
    }
}
