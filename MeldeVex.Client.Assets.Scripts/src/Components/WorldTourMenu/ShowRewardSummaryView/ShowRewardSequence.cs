using System;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    /// <summary>
    /// Sequence displayed when user earn show rewards. Use flags.
    /// Each type must be power of two
    /// Examples of possible values
    /// 
    /// None
    /// PrizeBox
    /// CommodityAnimation
    /// LevelUp
    /// PrizeBox | CommodityAnimation
    /// LevelUp | CommodityAnimation
    /// PrizeBox | CommodityAnimation | LevelUp | EndUpdate
    /// LevelUp | EndUpdate
    /// </summary>
    [Flags]
    public enum ShowRewardSequence
    {
        /// <summary>
        /// Each value is a single bit so that steps can be combined, for example PrizeBox | LevelUp
        /// = 5.
        /// </summary>
        PrizeBox = 1 << 0,  //1
        CommodityAnimation = 1 << 1, //2
        LevelUp = 1 << 2, //4
        EndUpdate = 1 << 3, // 8

        /// <summary>
        /// All = 15. A new step must take the next free bit (16) and be added here.
        /// </summary>
        All = PrizeBox | CommodityAnimation | LevelUp | EndUpdate
    }
}
