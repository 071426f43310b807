/*
 * Counts nested freeze requests for one service and passes them on to every registered
 * snapshotable member. Each Snapshotable registers itself here from its constructor. The first
 * Freeze freezes all members, and nested Freeze calls only raise the count. Only the Unfreeze that
 * brings the count back to zero unfreezes the members and then runs the unlock callback. Extra
 * Unfreeze calls are logged and the count is reset to zero.
 */
using System;
using System.Collections.Generic;
using TorneVik;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Services.Snapshots
{
    /// <summary>
    /// Class that implements most functionality for Freeze/Unfreeze Snapshot Services
    /// via delayed assigning values.
    /// Alter with caution.
    /// </summary>
    public class SnapshotDescription
    {
        public SnapshotDescription(Action onSnapshotUnlocked = null)
        {
            SnapshotMembers = new List<ISnapshotable>();
            OnSnapshotUnlocked = onSnapshotUnlocked;
        }

        
        #region Properties

        protected List<ISnapshotable> SnapshotMembers { get; set; }
        protected Action OnSnapshotUnlocked { get; set; }
        /// <summary>
        /// Number of outstanding Freeze calls; zero means not frozen.
        /// </summary>
        protected int RefNumber { get; set; }

        public bool IsFrozen
        {
            get
            {
                return RefNumber > 0;
            }
        }
        
        #endregion
        
        #region Methods
        
        #region Public
        public void RegisterSnapshotable(ISnapshotable snapshotable)
        {
            WoFDebug.Assert(!SnapshotMembers.Contains(snapshotable), "Snapshotable is already registered");
            SnapshotMembers.Add(snapshotable);
        }
        
        public void Freeze()
        {
            if(IsFrozen == false)
            {
                SnapshotMembers.ForEach(s => s.Freeze());
            }
            // The count is raised after the check, so members are frozen only when it goes from
            // zero to one. For example, two Freeze calls freeze members once and leave the count
            // at 2.
            RefNumber++;
        }
        
        public void Unfreeze()
        {
            RefNumber--;
            if(RefNumber >= 0)
            {
                if(IsFrozen == false)
                {
                    // Members are unfrozen before the callback runs, so the callback sees their
                    // delayed values already applied.
                    SnapshotMembers.ForEach(s => s.Unfreeze());
                    CoEx.SafeCall(OnSnapshotUnlocked);
                }
            }
            else
            {
                WoFDebug.LogError("Unfreeze is called more times than Freeze");
                // Resetting to zero means a later Freeze starts from a clean count and needs no
                // extra calls to take effect.
                RefNumber = 0;
            }
        }
        #endregion
        #endregion
    }
}
