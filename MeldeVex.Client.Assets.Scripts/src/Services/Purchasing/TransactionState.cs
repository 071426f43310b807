/*
 * Purchase transaction states pinned to explicit values 0 to 3, so reordering the members does not
 * change their numbers.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Purchasing {
  public enum TransactionState {
    Purchasing = 0,
    Purchased = 1,
    Failed = 2,
    Restored = 3,
  }
}
