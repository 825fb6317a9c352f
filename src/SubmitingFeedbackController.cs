/*
 * Sends user feedback from two forms, a rate-us form and a general one, and reports the outcome
 * through GUIWrapper dialog commands. Each send first goes through Lib.CheckInternetConnection,
 * whose callback either shows a no-internet dialog or calls FeedbackController.SendFeedback with a
 * pair of wrong-email and right-email callbacks for that form. The general form's button state is
 * stored in the shared GUIWrapper.ParameterFeedbackButtonState, so it can be re-applied later. A
 * single instance is kept across scene loads by Awake and the Instance getter.
 */
using UnityEngine;
using UnityEngine.UI;


public class SubmitingFeedbackController : MimelixMonoBehaviour
{
        
    public InputField BodyTextRateUs;
    public InputField EmailTexRateUs;
    public InputField BodyTextFeedback;
    public InputField EmailTextFeedback;
    public Button ButtonFeedback;
    public Text ButtonDescription;
    public Image ButtonImage;
    public FeedbackWithAuthorization FeedbackController;
    /// <summary>
    /// Set either by Awake or lazily by the Instance getter, whichever runs first.
    /// </summary>
    private static SubmitingFeedbackController instance;

    public static SubmitingFeedbackController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SubmitingFeedbackController>();
                if (instance == null)
                {
                    // With no instance in the scene, a bare GameObject gets the component so the
                    // getter does not return null, but none of its inspector references are
                    // assigned.
                    instance = new GameObject().AddComponent<SubmitingFeedbackController>();
                }
            }

            return instance;
        }
    }

    /// <summary>
    /// При нажатии отправки отзыва в RateUs.
    /// </summary>
    public void SentFeedbackRateUs()
    {
        Lib.CheckInternetConnection(this, CheckInternetConnectionFeedbackRateUs);
    }

    public void SentFeedback()
    {
        Lib.CheckInternetConnection(this, CheckInternetConnectionFeedback);
    }

    private void CheckInternetConnectionFeedback(bool isConnect)
    {
        if (isConnect)
        {
            // The general form passes true here, while the rate-us path passes false; both flows
            // otherwise share SendFeedback.
            FeedbackController.SendFeedback(BodyTextFeedback.text, EmailTextFeedback.text, true, OnWrongEmail, OnRightEmail);
        }
        else
        {
            GUIWrapper.Instance.CommandDialogFeedbackNoInternet.Execute();
        }
    }

    private void CheckInternetConnectionFeedbackRateUs(bool isConnect)
    {
        if (isConnect)
        {
            FeedbackController.SendFeedback(BodyTextRateUs.text, EmailTexRateUs.text, false, OnWrongEmailRateUs, OnRightEmailRateUs);
        }
        else
        {
            GUIWrapper.Instance.CommandDialogFeedbackRateUsNoInternet.Execute();
        }
    }

    private void OnWrongEmail()
    {
        // An empty body gets its own dialog instead of the generic error. Both fields are cleared
        // in either case, so the user retypes everything.
        if (BodyTextFeedback.text == string.Empty || BodyTextFeedback.text == null)
            GUIWrapper.Instance.CommandDialogFeedbackEmpty.Execute();
        else
            GUIWrapper.Instance.CommandDialogFeedbackError.Execute();

        EmailTextFeedback.text = string.Empty;
        BodyTextFeedback.text = string.Empty;
    }
    private void OnWrongEmailRateUs()
    {
        if (BodyTextRateUs.text == string.Empty || BodyTextRateUs.text == null)
            GUIWrapper.Instance.CommandDialogFeedbackRateUsEmpty.Execute();
        else
            GUIWrapper.Instance.CommandDialogFeedbackRateUsError.Execute();

        EmailTexRateUs.text = string.Empty;
        BodyTextRateUs.text = string.Empty;
    }
    private void OnRightEmailRateUs()
    {
        GUIWrapper.Instance.CommandDialogFeedbackRateUsSuccess.Execute();
    }
    private void OnRightEmail()
    {
        GUIWrapper.Instance.CommandDialogFeedbackSuccess.Execute();
        // Storing false lets CheckButtonFeedbackState restore the disabled look later. Only the
        // general form locks its button after success; rate-us success does not.
        GUIWrapper.Instance.ParameterFeedbackButtonState.Value = false;
        ButtonFeedback.interactable = false;
        Color tempFeedbackColor = ButtonFeedback.colors.disabledColor;
        // Only the alpha comes from disabledColor, and the hue stays. For example, with a disabled
        // alpha of 0.5 the image keeps its RGB and is drawn at half opacity.
        ButtonImage.color = new Color(ButtonImage.color.r, ButtonImage.color.g, ButtonImage.color.b, tempFeedbackColor.a);
        ButtonDescription.color = new Color(ButtonDescription.color.r, ButtonDescription.color.g, ButtonDescription.color.b, tempFeedbackColor.a);

    }

    /// <summary>
    /// Re-applies the stored parameter to the button, using the same alpha-only recolouring as the
    /// success and enable paths.
    /// </summary>
    public void CheckButtonFeedbackState()
    {
        bool state = GUIWrapper.Instance.ParameterFeedbackButtonState.ValueAsBoolean;
        if (state)
        {
            ButtonFeedback.interactable = true;
            Color tempFeedbackColor = ButtonFeedback.colors.normalColor;
            ButtonImage.color = new Color(ButtonImage.color.r, ButtonImage.color.g, ButtonImage.color.b, tempFeedbackColor.a);
            ButtonDescription.color = new Color(ButtonDescription.color.r, ButtonDescription.color.g, ButtonDescription.color.b, tempFeedbackColor.a);

        }
        else
        {
            ButtonFeedback.interactable = false;
            Color tempFeedbackColor = ButtonFeedback.colors.disabledColor;
            ButtonImage.color = new Color(ButtonImage.color.r, ButtonImage.color.g, ButtonImage.color.b, tempFeedbackColor.a);
            ButtonDescription.color = new Color(ButtonDescription.color.r, ButtonDescription.color.g, ButtonDescription.color.b, tempFeedbackColor.a);
        }
    }

    /// <summary>
    /// Undoes the lock from OnRightEmail and stores true, so a later CheckButtonFeedbackState keeps
    /// the button enabled.
    /// </summary>
    public void SetFeedbackButtonActive()
    {
        GUIWrapper.Instance.ParameterFeedbackButtonState.Value = true;
        ButtonFeedback.interactable = true;
        Color tempFeedbackColor = ButtonFeedback.colors.normalColor;
        ButtonImage.color = new Color(ButtonImage.color.r, ButtonImage.color.g, ButtonImage.color.b, tempFeedbackColor.a);
        ButtonDescription.color = new Color(ButtonDescription.color.r, ButtonDescription.color.g, ButtonDescription.color.b, tempFeedbackColor.a);
    }
    void Awake()
    {
        // The instance == this case covers a getter call that found this object before its own
        // Awake ran.
        if (instance == null || instance == this)
        {
            //если он не задан, то задаем текущий объект
            instance = this;
            // Keeps the object alive across scene loads, so later scenes reach this instance.
            DontDestroyOnLoad(this);
        }
        else if (this != instance)
            //объект не должен дублироваться
            Destroy(this.gameObject);
    }

}
