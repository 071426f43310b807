/*
 * Reasons a bonus round fails: the timer expired or the player passed.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum BonusRoundFailureReason
    {
        TimerExpired,
        Pass
    }
}
