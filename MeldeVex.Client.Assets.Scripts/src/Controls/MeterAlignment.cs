/*
 * Horizontal alignment choices for a meter: left or center.
 */
namespace MeldeVex.Client.Assets.Scripts.Controls
{
    public enum MeterAlignment
    {
        Left,
        Center
    }
}
