/*
 * Contract through which a service exposes its SnapshotDescription.
 */
namespace MeldeVex.Client.Assets.Scripts.Services.Snapshots {
  public interface ISnapshotableService {
    SnapshotDescription SnapshotDescription { get; }
  }
}
