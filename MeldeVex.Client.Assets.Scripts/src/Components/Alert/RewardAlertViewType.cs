
/*
 * Names the kinds of reward alert a view can show; None means no alert.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Alert
{
    public enum RewardAlertViewType
    {
        None,
        Facebook,
        LevelUp,
        Collectible,
        ObjectiveComplete
    }
}
