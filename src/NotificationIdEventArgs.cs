/*
 * Carries a notification id string as event arguments.
 */
using System;

public class NotificationIdEventArgs : EventArgs
{
    public string NotificationId { get; set; }
}
