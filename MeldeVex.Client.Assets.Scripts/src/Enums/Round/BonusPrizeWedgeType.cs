/*
 * Bonus prize wedge kinds by reward type, plus None.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums.Round
{
    public enum BonusPrizeWedgeType
    {
        None,
        SoftCurrency,
        Tickets,
        HardCurrency,
        Collectables
    }
}
