/*
 * Notification definition holding type, fire date, action, body text and id. A factory builds the
 * preset message for the supported types.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Models.Notifications
{
    [ProtoContract]
    public partial class Notification : ICloneable
    {
        [ProtoMember(1)]
        public NotificationType NotificationType { get; set; }

        [ProtoMember(2)]
        public DateTime FireDate { get; set; }

        [ProtoMember(3)]
        public string Action { get; set; }

        [ProtoMember(4)]
        public string Body { get; set; }

        [ProtoMember(5)]
        public int Id { get; set; }

        [Obsolete("For serializer use only")]
        public Notification() { }

        public Notification(string action, string body, NotificationType notificationType)
        {
            Action = action;
            Body = body;
            NotificationType = notificationType;
        }

        public object Clone()
        {
            // Copies only Action, Body and NotificationType. FireDate and Id on the clone keep
            // their defaults, DateTime.MinValue and 0.
            return new Notification(this.Action, this.Body, this.NotificationType);
        }

        /// <summary>
        /// Only TicketRefill and TodaysPuzzle have presets, and both use the action 'Play'. Every
        /// other type yields null, so callers must check the result.
        /// </summary>
        public static Notification GetInstance(NotificationType notificationType)
        {
            switch(notificationType)
            {
                case NotificationType.TicketRefill:
                    return new Notification("Play", "Your tickets are refilled! PLAY NOW!", NotificationType.TicketRefill);

                case NotificationType.TodaysPuzzle:
                    return new Notification("Play", "Claim your FREE PRIZE! Solve today's puzzle!", NotificationType.TodaysPuzzle);

                default:
                    return null;
            }
        }
    }
}
