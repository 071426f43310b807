/*
 * Contract for objects that can be frozen and unfrozen, with IsFrozen reporting the current state.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Snapshots {
  public interface ISnapshotable {
    bool IsFrozen { get; }
    void Freeze();
    void Unfreeze();
  }
}
