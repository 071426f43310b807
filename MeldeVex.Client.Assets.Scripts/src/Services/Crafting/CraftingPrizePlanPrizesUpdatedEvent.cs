/*
 * Empty domain event signalling that crafting prize plan prizes were updated.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Crafting
{
    public class CraftingPrizePlanPrizesUpdatedEvent : IDomainEvent
    {
    }
}
