/*
 * Wheel kinds: standard, bonus, or None.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum WheelTypes
    {
        None,
        Standard,
        Bonus
    }
}
