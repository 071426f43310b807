/*
 * Empty domain event signalling that the crafting prize plans were updated.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Crafting
{
    public class CraftingPrizePlansUpdatedEvent : IDomainEvent
    {
    }
}
