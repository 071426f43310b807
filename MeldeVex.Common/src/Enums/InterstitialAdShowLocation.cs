/*
 * Names the points where an interstitial ad may be shown, from 0 for None up to 13. AfterTossup is
 * marked obsolete with error set to true, so any code that names it fails to compile. Because the
 * member stays in the list, its number 1 stays taken.
 */
using System;
using ProtoBuf;

namespace MeldeVex.Common.Enums
{
    [ProtoContract]
    public enum InterstitialAdShowLocation
    {
        [ProtoEnum]
        None = 0,
        [ProtoEnum]
        [Obsolete("tossup has been removed", true)]
        AfterTossup = 1,
        [ProtoEnum]
        AfterStandard = 2,

        [ProtoEnum]
        AfterWorldTourShow = 3,

        [ProtoEnum]
        AfterSocialChallenge = 4,

        [ProtoEnum]
        AfterPuzzleShare = 5,

        /// <summary>
        /// Locations a configuration may list; no show point loads or shows an ad at them.
        /// </summary>
        [ProtoEnum]
        LobbyOpen = 6,
        [ProtoEnum]
        GameEnd = 7,
        [ProtoEnum]
        GameExit = 8,
        [ProtoEnum]
        BonusRound = 9,
        [ProtoEnum]
        PerfectNumberOfBonusRoundsUsed = 10,
        [ProtoEnum]
        ShowFinals = 11,
        [ProtoEnum]
        TossupProximity = 12,
        [ProtoEnum]
        ShowStart = 13
    }
}
