/*
 * Marker event with no data; its type alone carries the message.
 */
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha {
  public class OwnedCraftingGachasCountUpdatedEvent : IDomainEvent {}
}
