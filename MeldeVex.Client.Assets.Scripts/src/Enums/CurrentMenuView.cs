/*
 * Menu views: main, collectibles, collectible details, reward details.
 */
namespace MeldeVex.Client.Assets.Scripts.Enums
{
    public enum CurrentMenuView
    {
        Main,
        Collectibles,
        CollectiblesDetails,
        RewardDetails
    }
}
