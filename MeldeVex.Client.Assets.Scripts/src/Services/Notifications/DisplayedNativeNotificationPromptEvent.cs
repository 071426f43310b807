/*
 * Empty domain event; its type alone is the signal.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Notifications
{
    public class DisplayedNativeNotificationPromptEvent : IDomainEvent
    {
    }
}
