/*
 * Singleton that forwards freeze, unfreeze and state queries to each given service's
 * SnapshotDescription, so one call can lock or release several services together. Each description
 * counts references, so every Freeze should be matched by an Unfreeze on the same services.
 */
using TorneVik;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Services.Snapshots
{
    /// <summary>
    /// This class freezes and unfreezes Snapshotable members
    /// of given snapshot services
    /// </summary>
    public class SnapshotManager : Singleton<SnapshotManager>
    {
        public SnapshotManager()
        {
        }

        public bool IsFrozen(ISnapshotableService snapshotableService)
        {
            return snapshotableService.SnapshotDescription.IsFrozen;
        }

        public void Freeze(params ISnapshotableService[] snapshotableServices)
        {
            foreach (ISnapshotableService iService in snapshotableServices)
            {
                iService.SnapshotDescription.Freeze();
            }
        }

        public void Unfreeze(params ISnapshotableService[] snapshotableServices)
        {
            foreach (ISnapshotableService iService in snapshotableServices)
            {
                iService.SnapshotDescription.Unfreeze();
            }
        }

        /// <summary>
        /// Unfreezing and then refreezing applies pending values only when the service was frozen
        /// exactly once. With a count of 2 the count drops to 1 and returns to 2, so nothing
        /// changes.
        /// </summary>
        public void Refresh(params ISnapshotableService[] snapshotableServices)
        {
            Unfreeze(snapshotableServices);
            Freeze(snapshotableServices);
        }
    }
}
