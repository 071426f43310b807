/*
 * Common base so the rewards list can hold both medal header and reward card controllers in one
 * collection.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public abstract class TierRewardCellBase : ViewController
    {
    }
}
