/*
 * Protobuf enum of reward inbox sources with implicit values in declaration order, from Unknown at
 * 0 to Leagues last. Because each number comes from its position, a new member can only go at the
 * end without renumbering those after it.
 */
using System;
using ProtoBuf;

namespace TorneVik.Common {
    [ProtoContract]
    public enum RewardInboxItemType {
        [ProtoEnum]
        Unknown,

        [ProtoEnum]
        RegularTournament,

        [ProtoEnum]
        PremiumTournament,

        [ProtoEnum]
        StatCompetition,

        [ProtoEnum]
        CustomerService,

        [ProtoEnum]
        SpecialEvent,

        [ProtoEnum]
        SitAndGo,

        [ProtoEnum]
        CommunityEvent,

        [ProtoEnum]
        RankedPlay,

        [ProtoEnum]
        DoOver,

        [ProtoEnum]
        TeamPrizeLeaderboard,

        [ProtoEnum]
        TournamentSeason,

        [ProtoEnum]
        EndGameReward,

        /// <summary>
        /// Reward delivered via Fyber Offerwall
        /// </summary>
        [ProtoEnum]
        Offerwall,

        [ProtoEnum]
        DmsSeason,

        /// <summary>
        /// These three members stay declared but are obsolete as errors, so code can't reference
        /// them, while their positions keep later members such as PvPWageringGameEndPayout at fixed
        /// numbers.
        /// </summary>
        [Obsolete("no longer valid, but necessary because some records exist in dynamo", true)]
        [ProtoEnum]
        RankedPlaySeason,

        [Obsolete("no longer valid, but necessary because some records exist in dynamo", true)]
        [ProtoEnum]
        RankedPlayGamePayout,

        [Obsolete("no longer valid, but necessary because some records exist in dynamo", true)]
        [ProtoEnum]
        RankedPlayTierPrize,

        [ProtoEnum]
        PvPWageringGameEndPayout,

        [ProtoEnum]
        PvPWageringRefund,

        /// <summary>
        /// World tour league rewards.
        /// </summary>
        [ProtoEnum]
        Leagues
    }

}
