/*
 * Player UI slots with explicit values: None -2, Left -1, Middle 0, Right 1.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum PlayerUIPosition
    {
        None = -2,
        Left = -1,
        Middle = 0,
        Right = 1
    }
}
