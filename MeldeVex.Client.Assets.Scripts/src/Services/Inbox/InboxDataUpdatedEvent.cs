/*
 * An empty domain event type that signals an inbox data update.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Inbox
{
    public class InboxDataUpdatedEvent : IDomainEvent
    {
    }
}
