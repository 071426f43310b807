/*
 * Anchor sides top, bottom, left and right, plus None.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum AnchorType
    {
        None,
        Top,
        Bottom,
        Left,
        Right
    }
}
