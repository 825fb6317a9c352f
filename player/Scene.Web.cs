using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The web part of the scene: the feedback and rate-us forms (their Send buttons in the main
/// menu's side group), the messages that answer them, the update dialog, and the objects that send
/// feedback and check for an update. The internet check makes its own object when first asked.
/// </summary>
public static partial class Scene
{
    static partial void BuildWeb()
    {
        GameObject canvas = Find("Canvas"), side = Find("Group.Main.Side");
        Button(side, "Button.Feedback");
        Button(side, "Button.RateUs");

        GameObject feedback = Menu(canvas, "Dialog.Feedback");
        GameObject feedbackBody = Node(feedback, "Input.Feedback.Body", typeof(InputField));
        GameObject feedbackEmail = Node(feedback, "Input.Feedback.Email", typeof(InputField));
        GameObject send = Button(feedback, "Button.Feedback.Send");
        GameObject sendLabel = Text(send, "Text.Feedback.Send");
        Button(feedback, "Button.Feedback.Close");

        GameObject rateUs = Menu(canvas, "Dialog.RateUs");
        Text(rateUs, "Text.RateUs");
        Button(rateUs, "Button.RateUs.Rate");
        GameObject rateUsBody = Node(rateUs, "Input.RateUs.Body", typeof(InputField));
        GameObject rateUsEmail = Node(rateUs, "Input.RateUs.Email", typeof(InputField));
        Button(rateUs, "Button.RateUs.Send");
        Button(rateUs, "Button.RateUs.Close");

        foreach (string message in new[] { "Success", "Error", "Empty", "NoInternet" })
        {
            GameObject dialog = Menu(canvas, "Dialog.Feedback." + message);
            Text(dialog, "Text.Feedback." + message);
            Button(dialog, "Button.Feedback." + message + ".Ok");
        }

        GameObject update = Menu(canvas, "Dialog.Update");
        Text(update, "Text.Update");
        Button(update, "Button.Update.Go");
        Button(update, "Button.Update.Later");

        GameObject web = Root("Web");
        var submit = Single<SubmitingFeedbackController>(web, typeof(FeedbackWithAuthorization));
        submit.FeedbackController = submit.GetComponent<FeedbackWithAuthorization>();
        submit.BodyTextFeedback = feedbackBody.GetComponent<InputField>();
        submit.EmailTextFeedback = feedbackEmail.GetComponent<InputField>();
        submit.BodyTextRateUs = rateUsBody.GetComponent<InputField>();
        submit.EmailTexRateUs = rateUsEmail.GetComponent<InputField>();
        submit.ButtonFeedback = send.GetComponent<Button>();
        submit.ButtonImage = send.GetComponent<Image>();
        submit.ButtonDescription = sendLabel.GetComponent<Text>();
        Single<AppVersionUpdater>(web).UpdateController = Single<UpdateVersionController>(web);
    }
}
