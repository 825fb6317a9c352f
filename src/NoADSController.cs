using UnityEngine;

/// <summary>
/// The "no ads" button: once ads are bought off (Parameter.BuyOffADS), it is hidden.
/// </summary>
public class NoADSController : MimelixMonoBehaviour
{
    public static NoADSController Instance;

    void Awake()
    {
        Instance = this;
    }

    public void ChangeButton()
    {
        gameObject.SetActive(!GUIWrapper.Instance.ParameterOffADS.ValueAsBoolean);
    }
}
