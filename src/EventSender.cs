/*
 * Queues analytics events and hands them one at a time to an IEventSendable, spaced out in real
 * time. Callers add events with LogEvent, and a per-frame caller drives Update. Update sends the
 * oldest event only once the unscaled clock has passed the stored deadline, then moves that
 * deadline SendRate seconds ahead. SendAllEvents drains the whole queue at once, ignoring both
 * Enabled and the deadline.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class EventSender
{
    private readonly Queue<EventData> eventQueue;
    private float timeNeedToSendNextEvent;
    private readonly IEventSendable senderImpl;

    public EventSender(float sendRate, IEventSendable sendable)
    {
        eventQueue = new Queue<EventData>();
        this.SendRate = sendRate;
        // A zero deadline lets the first queued event go out on the first enabled Update.
        timeNeedToSendNextEvent = 0f;
        this.senderImpl = sendable;
        this.Enabled = true;
    }

    public float SendRate { get; private set; }

    public bool Enabled { get; set; }

    public void Update()
    {
        if (this.Enabled && CheckSendRate())
        {
            if (eventQueue.Count > 0)
            {
                SendEvent(eventQueue.Dequeue());
                // The deadline moves only when something is sent, so after an idle spell the next
                // event goes out at once. With SendRate 0.1 and a send at 5.0 s, the next one can
                // leave once the clock passes 5.1 s.
                SetNewTimeSend(SendRate);
            }
        }
    }

    private void SetNewTimeSend(float sendRate)
    {
        timeNeedToSendNextEvent = Time.realtimeSinceStartup + sendRate;
    }

    private bool CheckSendRate()
    {
        if (Time.realtimeSinceStartup > timeNeedToSendNextEvent) return true;
        return false;
    }

    public void LogEvent(string eventId, int count)
    {
        this.eventQueue.Enqueue(new EventData { EventID = eventId, Count = count });
    }

    public void LogEvent(string eventId, Dictionary<string, object> dict)
    {
        // Count 0 marks this as a dictionary event for the routing in SendEvent.
        this.eventQueue.Enqueue(new EventData() { EventID = eventId, EventDict = dict, Count = 0 });
    }

    public void SendAllEvents()
    {
        Debug.Log("Pause");
        while (this.eventQueue.Count > 0)
        {
            SendEvent(this.eventQueue.Dequeue());
        }
    }

    private void SendEvent(EventData eventData)
    {
        // Count doubles as the selector: a positive count uses the count overload, and everything
        // else uses the dictionary overload.
        if (eventData.Count > 0)
        {
            this.senderImpl.SendLogEvent(eventData.EventID, eventData.Count);
        }
        else
        {
            this.senderImpl.SendLogEvent(eventData.EventID, eventData.EventDict);
        }
    }
}

internal struct EventData
{
    public string EventID { get; set; }

    public int Count { get; set; }

    public Dictionary<string, object> EventDict { get; set; }
}
