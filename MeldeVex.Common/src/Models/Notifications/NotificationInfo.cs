/*
 * Per-player push notification state: scheduled notifications, push token, whether push is
 * enabled, and counters and a last-shown time for an iOS permission prompt.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace MeldeVex.Common.Models.Notifications
{
    [ProtoContract]
    public partial class NotificationInfo
    {
        [ProtoMember(1)]
        public List<Notification> Notifications { get; set; }

        [ProtoMember(2)]
        public bool ShowediOSPrompt { get; set; }

        [ProtoMember(3)]
        public bool IsPushEnabled { get; set; }

        [ProtoMember(4)]
        public int ShowsUntilPrompt { get; set; }

        [ProtoMember(5)]
        public int NumTimesPrompted { get; set; }

        [ProtoMember(6)]
        public string PushToken { get; set; }

        [ProtoMember(7)]
        public DateTime LastShown { get; set; }

        public NotificationInfo()
        {
            Notifications = new List<Notification>();
            // Begins at 1 rather than 0, and the list starts empty so notifications can be added
            // straight away.
            ShowsUntilPrompt = 1;
        }
    }
}
