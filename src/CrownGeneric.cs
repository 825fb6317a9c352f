/*
 * DisableObject shows the HUD crown panel, adds one to the crowns parameter before running the
 * change-value command, then deactivates this object.
 */
using UnityEngine;

public class CrownGeneric : MimelixMonoBehaviour {

    public void DisableObject()
    {
        GUIWrapper.Instance.CommandMenuHudPanelCrownShow.Execute();
        var value = GUIWrapper.Instance.ParameterCrowns.ValueAsInteger;
        GUIWrapper.Instance.ParameterCrowns.Value = value + 1;
        GUIWrapper.Instance.CommandMenuHudPanelCrownChangeValue.Execute();
        gameObject.SetActive(false);
    }
}
