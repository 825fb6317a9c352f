/*
 * Reports game events to Unity Analytics, Facebook app events and Google Analytics. LogEvent calls
 * are queued in an EventSender, which this component's Update drains at most one per 0.1 s; the
 * whole queue is flushed when the app pauses or resumes. The sender calls back into SendLogEvent,
 * which posts each event under its plain id and under prefixed ids. The prefix comes from a named
 * parameter template and is kept current through that parameter's change event. OnSetup creates
 * the sender, so Update and LogEvent depend on it having run.
 */
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Analytics;
using Alvonor.Core;
using UTXmlParser;
using UTXmlParser.Wrappers;

public class TemplateInAnalytics : TemplateBase, IEventSendable
{
    private const float SEND_RATE = 0.1f;
    private const char DIVIDE_CHAR = '_';
   

    enum AnalyticsType
    {
        UnityAnalytics
    }

    private AnalyticsType analyticsType;
    private string prefix;
    private EventSender eventSender;

    public override void OnSetup(Tag tag)
    {
        base.OnSetup(tag);

        Attribute analyticsAttr = tag.FindAttribute("analytics");
        if (analyticsAttr != null)
        {
            // Only "unity" is recognised. Any other value leaves the field at its default, which
            // is also UnityAnalytics, the enum's only member.
            if (analyticsAttr.Value.CompareTo("unity") == 0)
            {
                analyticsType = AnalyticsType.UnityAnalytics;
            }
            
        }
        else
        {
            analyticsType = AnalyticsType.UnityAnalytics;
        }

        Attribute prefixAttr = tag.FindAttribute("prefix");
        if (prefixAttr != null)
        {
            TemplateUtParameter prefixParameter = TemplateRoot.Instance.FindTemplate<TemplateUtParameter>(prefixAttr.Value);
            prefixParameter.OnChange += HandleOnChange;
            // A parameter value of "0" means no prefix; HandleOnChange applies the same rule to
            // later changes.
            prefix = (prefixParameter.ValueAsString.CompareTo("0") == 0 ? string.Empty : prefixParameter.ValueAsString);
        }
        else
        {
            prefix = string.Empty;
        }

        eventSender = new EventSender(SEND_RATE, this);
    }

    public void OnEventDisabled(object sender, System.EventArgs e)
    {
        eventSender.Enabled = false;
    }

    public void OnEventEnabled(object sender, System.EventArgs e)
    {
        eventSender.Enabled = true;
    }

    /// <summary>
    /// Unity calls this every frame, and sending is gated by the sender's Enabled flag, which
    /// OnEventDisabled and OnEventEnabled toggle.
    /// </summary>
    private void Update()
    {
        eventSender.Update();
    }

    private void HandleOnChange(IParameter parameter)
    {
        prefix = (parameter.ValueAsString.CompareTo("0") == 0 ? string.Empty : parameter.ValueAsString);
        XLog.Out("Parameter change = " + prefix);
    }

    public void LogEvent(string eventId)
    {
        Debug.Log("Event get:" + eventId);
        // A bare event counts as one occurrence.
        this.LogEvent(eventId, 1);
    }

    public void LogEvent(string eventId, int count)
    {
        eventSender.LogEvent(eventId, count);
    }

    public void LogEvent(string eventId, Dictionary<string, object> dict)
    {
        eventSender.LogEvent(eventId, dict);
    }

    public void SendLogEvent(string eventId, int count)
    {
        // Count events reach the services as a one-entry dictionary under the key count.
        Dictionary<string, object> dict = new Dictionary<string, object>
                             {
                                 {"count", count}
                             };

        SendLogEvent(eventId, dict);
    }

    private void SendEvent(string customEventId, Dictionary<string, object> dict)
    {
        if (analyticsType == AnalyticsType.UnityAnalytics)
        {
            UnityEngine.Analytics.Analytics.CustomEvent(customEventId, dict);
        }

        if (FB.IsInitialized)
        {
            FB.LogAppEvent(customEventId, 1f, dict);
        }

        // Google Analytics gets only the id, used as both action and label with value 1; the
        // dictionary is not sent there.
        GoogleAnalyticsV3.instance.LogEvent("Google", customEventId, customEventId, 1);
    }

    /// <summary>
    /// For prefix "exp_b" and id "win", this sends "win", "exp_b_win" and "exp_win". The third send
    /// needs an underscore after the first character, so a prefix without one sends only two.
    /// </summary>
    public void SendLogEvent(string eventId, Dictionary<string, object> dict)
    {
        SendEvent(eventId, dict);

        if (prefix.Length > 0)
        {
            SendEvent(prefix + DIVIDE_CHAR + eventId, dict);

            int unPointIndex = prefix.IndexOf(DIVIDE_CHAR);

            if (unPointIndex > 0)
            {
                SendEvent(prefix.Remove(unPointIndex) + DIVIDE_CHAR + eventId, dict);
            }

        }

    }

    public void LogTransaction(string id, decimal amount, string currency)
    {
        if (analyticsType == AnalyticsType.UnityAnalytics)
        {
            UnityEngine.Analytics.Analytics.Transaction(id, amount, currency);
        }
    }

    public void LogUserId(string id)
    {
        if (analyticsType == AnalyticsType.UnityAnalytics)
        {
            UnityEngine.Analytics.Analytics.SetUserId(id);
        }
    }

    /// <summary>
    /// Runs on both pause and resume and sends every queued event straight away, even while the
    /// sender is disabled.
    /// </summary>
    private void OnApplicationPause(bool pause)
    {
        eventSender.SendAllEvents();
    }
}
