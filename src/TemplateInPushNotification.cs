using System;
using UnityEngine;
using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

/// <summary>
/// In.Push.Notification: the game's push messages without a push service. A message is posted on
/// the device through the local-notification plugin, at once or after a delay in seconds; a tag (a
/// name and value a push service segments players by) is kept in PlayerPrefs under
/// "PushNotification.Tag.name".
/// </summary>
public class TemplateInPushNotification : TemplateBase
{
    private const string NOTIFICATION_HASH = "push";
    private const int NOTIFICATION_ID = 1000;

    private AndroidJavaObject ajc;

    private string mainActivity = "com.unity3d.player.UnityPlayerNativeActivity";

    private string title = string.Empty;

    public override void OnSetup(Tag tag)
    {
        Attribute mainActivityAttr = tag.FindAttribute("activity");
        if (mainActivityAttr != null)
        {
            mainActivity = mainActivityAttr.Value;
        }

        Attribute titleAttr = tag.FindAttribute("title");
        if (titleAttr != null)
        {
            title = titleAttr.Value;
        }

        ajc = new AndroidJavaObject(TemplateInNotification.PLUGIN);
    }

    public void PushNotification(string text)
    {
        PushNotification(text, 0f);
    }

    public void PushNotification(string text, float delay)
    {
        ajc.CallStatic("sendNotification", new object[] { title, title, text, NOTIFICATION_HASH, NOTIFICATION_ID, (int)delay, mainActivity });
    }

    public void SendTag(string tagName, string tagValue)
    {
        Debug.Log("Push tag " + tagName + " = " + tagValue);
        PlayerPrefs.SetString("PushNotification.Tag." + tagName, tagValue);
    }
}
