/*
 * Target for a wheel spin: the slice index to land on and, optionally, a sub-slice index, where
 * null means none was given.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Wheel
{
    public class DesiredWheelSpinResult
    {
        public DesiredWheelSpinResult(int sliceIndex, int? subSliceIndex = null)
        {
            SliceIndex = sliceIndex;
            SubSliceIndex = subSliceIndex;
        }

        public int SliceIndex { get; private set; }
        public int? SubSliceIndex { get; private set; }
    }
}
