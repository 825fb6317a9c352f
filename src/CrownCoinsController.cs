using UnityEngine;

/// <summary>
/// The crowns the player has collected (Parameter.Gameplay.Crowns): a round starts with the crown
/// panel of the HUD shown when there are any, hidden otherwise. CrownGeneric shows it and counts
/// each new crown.
/// </summary>
public class CrownCoinsController : MimelixMonoBehaviour
{
    public static CrownCoinsController Instance;

    void Awake()
    {
        Instance = this;
    }

    public void Init()
    {
        if (GUIWrapper.Instance.ParameterCrowns.ValueAsInteger > 0)
        {
            GUIWrapper.Instance.CommandMenuHudPanelCrownShow.Execute();
            GUIWrapper.Instance.CommandMenuHudPanelCrownChangeValue.Execute();
        }
        else
        {
            GUIWrapper.Instance.CommandMenuHudPanelCrownHide.Execute();
            PuckController.Instance.SetCrownPanelIsHideStatus();
        }
    }
}
