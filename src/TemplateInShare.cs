using UnityEngine;
using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

/// <summary>
/// In.Share: shares a text through Android's share sheet, an ACTION_SEND intent of plain text that
/// the game's activity starts in a chooser. "text" is what is shared when no text is given, "title"
/// the chooser's title.
/// </summary>
public class TemplateInShare : TemplateBase
{
    private string mText = string.Empty;

    private string mTitle = string.Empty;

    public override void OnSetup(Tag tag)
    {
        Attribute textAttr = tag.FindAttribute("text");
        if (textAttr != null)
        {
            mText = textAttr.Value;
        }

        Attribute titleAttr = tag.FindAttribute("title");
        if (titleAttr != null)
        {
            mTitle = titleAttr.Value;
        }
    }

    public void AndroidShare()
    {
        AndroidShare(mText);
    }

    public void AndroidShare(string text)
    {
        AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent");
        intent.Call<AndroidJavaObject>("setAction", "android.intent.action.SEND");
        intent.Call<AndroidJavaObject>("setType", "text/plain");
        intent.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text);

        AndroidJavaObject chooser = new AndroidJavaClass("android.content.Intent").CallStatic<AndroidJavaObject>("createChooser", intent, mTitle);
        AndroidJavaObject activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("startActivity", chooser);
    }
}
