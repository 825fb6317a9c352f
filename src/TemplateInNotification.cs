/*
 * Schedules Android local notifications through a Java plugin class and reacts when the game is
 * started with a notification id. OnSetup numbers the notification item templates in its subtree
 * and reads the activity name and the start command. Notify and NotifyNow pick an item by name and
 * let it call the plugin. Once CheckStartNotification has run, every resume cancels all pending
 * notifications and schedules each item again with its delay.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Alvonor.Core;
using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

public class TemplateInNotification: TemplateBase
{
    public event EventHandler<NotificationIdEventArgs> OnGameStart;

    private List<TemplateInNotificationItem> notificationItems;

    private string mainActivity;

    private AndroidJavaObject ajc;

    /// <summary>The Java class of the local-notification plugin.</summary>
    public const string PLUGIN = "prirator.mimelix.com.localnotification.LocalNotificationReceiver";

    private string onNotificationStart;

    private bool checkStart = false;

    public override void OnSetup(Tag tag)
    {
        // Ids follow pre-order position, 0 to n-1, and are passed to the plugin with each
        // notification.
        notificationItems = FindAllTemplates<TemplateInNotificationItem>().ToList<TemplateInNotificationItem>();

        for (int i = 0; i < notificationItems.Count; i++)
        {
            notificationItems[i].Id = i;
        }

        Attribute mainActivityAttr = tag.FindAttribute("activity");
        if (mainActivityAttr != null)
        {
            mainActivity = mainActivityAttr.Value;
        }
        else
        {
            mainActivity = "com.unity3d.player.UnityPlayerNativeActivity";
        }

        // Every plugin method is reached through CallStatic, so this object serves as the handle
        // to the Java class.
        ajc = new AndroidJavaObject(PLUGIN);

        Attribute onNotifStartAttr = tag.FindAttribute("onNotificationStart");
        if (onNotifStartAttr != null)
        {
            onNotificationStart = onNotifStartAttr.Value;
        }
    }

    public void NotifyNow(string id)
    {
        // Finds the first item whose name matches exactly.
        TemplateInNotificationItem item = notificationItems.Find(x => x.name == id);
        if (item != null)
        {
            item.NotifyNow(ajc, mainActivity);
        }
        else
        {
            Debug.LogError("There is no Notification item = " + id);
        }
    }

    public void Notify(string id)
    {
        TemplateInNotificationItem item = notificationItems.Find(x => x.name == id);
        if (item != null)
        {
            Debug.Log("Notify = " + id);
            item.Notify(ajc, mainActivity);
        }
        else
        {
            Debug.LogError("There is no Notification item = " + id);
        }
    }

    /// <summary>
    /// Setting checkStart turns on rescheduling at resume. An empty id from the plugin leaves the
    /// start command unrun.
    /// </summary>
    public void CheckStartNotification(string expId)
    {
        checkStart = true;
        string notificationId = ajc.CallStatic<string>("getNotificationId");
        if (notificationId.Length > 0)
        {
            GameStartWithNotificationId(notificationId, expId);
        }
    }

    private void GameStartWithNotificationId(string hash, string expId)
    {
        Debug.Log("Hash:" + hash + " change: " + expId + " notificationStart:" + onNotificationStart);
        // Every occurrence of expId in the command is replaced by the id before the command is
        // parsed and run against this template. For example, with expId "ID" and id "a1",
        // "open(ID)" becomes "open(a1)".
        string cmd = onNotificationStart.Replace(expId, hash);
        IExpression expression = Expression.Create(this, cmd);
        expression.Execute();

        if (OnGameStart != null)
        {
            OnGameStart(this, new NotificationIdEventArgs() { NotificationId = hash });
        }
    }


    private void ClearAll()
    {
        Debug.Log("AJC  =" + ajc.ToString());
        ajc.CallStatic("cancelAllNotification");
    }

    public void ClearAndCancelAll()
    {
        Debug.Log("AJC  clear");
        Debug.Log("AJC  =" + ajc.ToString());
        ajc.CallStatic("cancelAllNotification");
    }

    private void SendAll()
    {


        foreach(TemplateInNotificationItem item in notificationItems)
        {
            item.Notify(ajc, mainActivity);
        }

    }

    /// <summary>
    /// Acts only on resume (pause false) and only after CheckStartNotification. Pending
    /// notifications are cancelled first, so rescheduling starts from an empty set.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        if (checkStart)
        {
            if (!pause)
            {
                ClearAndCancelAll();
                SendAll();
            }
        }
    }

}
