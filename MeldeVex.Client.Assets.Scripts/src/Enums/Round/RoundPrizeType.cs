/*
 * Round prize kinds: none, common, or buff.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums.Round
{
    public enum RoundPrizeType
    {
        None,
        Common,
        Buff
    }
}
