/*
 * One kind of notification: a delay read from its tag and a set of message templates, one of which
 * is picked at random for each send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UTXmlParser;
using Attribute = UTXmlParser.Attribute;

public class TemplateInNotificationItem : TemplateBase
{
    private const string NOTIFICATION_NAME = "Puxers";
    private const string NOTIFICATION_TITLE = "Puxers";

    public int Id { get; set; }

    private TimeSpan alertTime;
    private List<TemplateInNotificationItemMessage> messages;

    public override void OnSetup(Tag tag)
    {
        Attribute delayAttr = tag.FindAttribute("delay");
        if (delayAttr != null)
        {
            // Parsed as a TimeSpan, so "01:30:00" gives 5400 s. An unparsable value or a missing
            // attribute leaves a zero delay.
            if (!TimeSpan.TryParse(delayAttr.Value, out alertTime))
            {
                alertTime = TimeSpan.Zero;
            }
        }

        messages = this.FindAllTemplates<TemplateInNotificationItemMessage>().ToList<TemplateInNotificationItemMessage>();
    }

    public void NotifyNow(AndroidJavaObject ajc, string activity)
    {
        // The int overload of Range excludes its upper bound, so every index from 0 to Count-1 can
        // be picked; at least one message child is needed.
        TemplateInNotificationItemMessage message = messages.ElementAt(UnityEngine.Random.Range(0, messages.Count));
        ajc.CallStatic("sendNotification", new object[] { NOTIFICATION_NAME, NOTIFICATION_TITLE, message.Message, message.Hash, Id, 0, activity });
    }

    public void Notify(AndroidJavaObject ajc, string activity)
    {
        TemplateInNotificationItemMessage message = messages.ElementAt(UnityEngine.Random.Range(0, this.messages.Count));
        // The delay is sent as whole seconds, with the fraction dropped by the cast; NotifyNow
        // sends 0 instead.
        ajc.CallStatic("sendNotification", new object[] { NOTIFICATION_NAME, NOTIFICATION_TITLE, message.Message, message.Hash, Id, (int)alertTime.TotalSeconds, activity });
    }
}
