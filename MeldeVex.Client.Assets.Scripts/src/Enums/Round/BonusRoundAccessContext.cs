/*
 * How a bonus round was reached: earned, purchased, or None.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums.Round
{
    public enum BonusRoundAccessContext
    {
        None,
        Earned,
        Purchased
    }
}
