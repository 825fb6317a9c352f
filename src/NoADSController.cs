using UnityEngine;

/// <summary>
/// The "no ads" button: once ads are bought off (Parameter.BuyOffADS), it is hidden, from then on
/// and at each start.
/// </summary>
public class NoADSController : MimelixMonoBehaviour
{
    public static NoADSController Instance;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        ChangeButton();
    }

    public void ChangeButton()
    {
        gameObject.SetActive(!GUIWrapper.Instance.ParameterOffADS.ValueAsBoolean);
    }
}
