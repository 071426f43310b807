/*
 * Medal header cell controller; Achieved shows a full slider (1) when reached and an empty one (0)
 * otherwise.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class MedalTierRewardViewController : TierRewardCellBase
    {
        public string Name { set { GetView<MedalTierRewardView>().Name = value; } }
        public int Tier { set { GetView<MedalTierRewardView>().Tier = value; } }
        public bool Achieved { set { GetView<MedalTierRewardView>().Progress = value ? 1f : 0f; } }
    }
}
