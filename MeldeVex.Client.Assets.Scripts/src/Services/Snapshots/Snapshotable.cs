/*
 * Holds a value that can be frozen. While it is frozen, SetValue stores the new value and its
 * callback instead of applying them, and Value keeps its old value. Unfreeze applies the last
 * stored value and then runs the unlock callback. Freeze and Unfreeze are driven by the
 * SnapshotDescription that each instance joins when it is constructed.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Services.Snapshots
{
	/// <summary>
	/// Class storing desired value while frozen and putting it to property immediately after
	/// unfreezing if it is not already assigined 
	/// </summary>
    public class Snapshotable<T> : ISnapshotable
    {
        public Snapshotable(ISnapshotableService service, Action onUnlocked = null)
        {
            SnapshotValue = default(T);
            Value = default(T);

            OnUnlocked = onUnlocked;
            IsFrozen = false;

            WoFDebug.Assert(service != null, "SnapshotableService is undefined");
            service.SnapshotDescription.RegisterSnapshotable(this);
        }

        #region Properties

        protected T SnapshotValue { get; set; }
        protected Action OnDelayedAssignment { get; set; }
        protected Action OnUnlocked { get; set; }
        public bool IsFrozen { get; protected set; }
        public T Value { get; protected set; }
        
        #endregion

        #region Methods

        public void SetValue(T value, Action onAssignment = null)
        {
            if(IsFrozen == false)
            {
                Value = value;
                CoEx.SafeCall(onAssignment);
            }
            else
            {
                SnapshotValue = value;
                // Only the latest assignment made while frozen survives. For example, SetValue(1)
                // and then SetValue(2) leave Value unchanged until Unfreeze sets it to 2 and runs
                // only the second callback.
                OnDelayedAssignment = () => 
                {
                    Value = SnapshotValue;
                    CoEx.SafeCall(onAssignment);
                };
            }
        }
        
        public void Freeze()
        {
            WoFDebug.Assert(!IsFrozen, "Snapshotable is already locked: " + typeof(T).Name);
            IsFrozen = true;
            SnapshotValue = Value;
        }

        public void Unfreeze()
        {
            WoFDebug.Assert(IsFrozen, "Snapshotable is already unlocked: " + typeof(T).Name);
            IsFrozen = false;
            
            // The pending assignment runs before OnUnlocked, so the unlock callback reads the new
            // Value.
            CoEx.SafeCall(OnDelayedAssignment);
            CoEx.SafeCall(OnUnlocked);

            // Clearing the pending state means a later unfreeze with no new SetValue calls assigns
            // nothing again.
            SnapshotValue = default(T);
            OnDelayedAssignment = null;
        }
        
        #endregion
    }
}
