/*
 * Declares two empty domain events that mark the store closing and the out-of-ticket popup
 * closing.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    using TorneVik.Common;

    public class StoreClosedEvent : IDomainEvent
    {
    }

    public class OutOfTicketPopupClosedEvent : IDomainEvent
    {
    }
}
