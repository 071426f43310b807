/*
 * An empty domain event whose type alone is the signal, with no payload.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.BuffInventory
{
  using TorneVik;
  using TorneVik.Common;

  public class BuffInventoryUpdatedEvent : IDomainEvent
  {
    public BuffInventoryUpdatedEvent()
    {
    }
  }
}
