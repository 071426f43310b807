/*
 * Domain event asking for an alert with a type, title and body, all fixed at construction;
 * AlertService shows it without a callback.
 */
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Alert
{
    public class AlertUserEvent : IDomainEvent
    {
        public AlertUserEvent(AlertType alertType, string title, string body)
        {
            AlertType = alertType;
            Title = title;
            Body = body;
        }

        public AlertType AlertType { get; private set; }
        public string Title { get; private set; }
        public string Body { get; private set; }
    }
}
