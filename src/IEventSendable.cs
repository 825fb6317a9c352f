using System.Collections.Generic;

/// <summary>
/// Receiver of the analytics events that EventSender releases.
/// </summary>
public interface IEventSendable
{
    void SendLogEvent(string eventId, int count);
    void SendLogEvent(string eventId, Dictionary<string, object> dict);
}
