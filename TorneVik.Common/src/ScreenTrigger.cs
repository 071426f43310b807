/*
 * Protobuf enum of screens that can trigger an action, numbered implicitly from MainMenu at 0;
 * reordering or inserting a member renumbers every later one.
 */
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public enum ScreenTrigger
    {
        [ProtoEnum]
        MainMenu,

        [ProtoEnum]
        EventsHub,

        [ProtoEnum]
        Achievements,

        [ProtoEnum]
        DMSHub,

        [ProtoEnum]
        Store,

        [ProtoEnum]
        PvPGameboard,

        [ProtoEnum]
        TournamentGameboard,

        [ProtoEnum]
        SitNGoGameboard,

        [ProtoEnum]
        RankedPlayGameboard,

        [ProtoEnum]
        DMSGameboard,

        [ProtoEnum]
        CommunityEvent,

        [ProtoEnum]
        Scratchers,

        [ProtoEnum]
        VanityFrames,

        [ProtoEnum]
        VanityDice,

        /// <summary>
        /// Only for use when starting a new game, and the player isn't
        /// coming from any other screen.
        /// </summary>
        [ProtoEnum]
        NewGameScreen,

        [ProtoEnum]
        RankedPlayHub,

        [ProtoEnum]
        DoOver,

        [ProtoEnum]
        Stats,

        [ProtoEnum]
        TournamentLobby,

        [ProtoEnum]
        DMSLobby,

        [ProtoEnum]
        WeeklyChallengeLobby,

        [ProtoEnum]
        WeeklyChallengeMenuButton,

        [ProtoEnum]
        TreeClimbLobby,

        [ProtoEnum]
        PvpWagering,

        /// <summary>
        /// TreeClimbLobbyV2 is a separate member from TreeClimbLobby, declared much later, so the
        /// two carry unrelated numbers.
        /// </summary>
        [ProtoEnum]
        TreeClimbLobbyV2,

        [ProtoEnum]
        Maze,

        /// <summary>
        /// ScratchersV2MainMenu and ScratchersV2 are distinct from Scratchers; as the last two
        /// members, they take the highest values.
        /// </summary>
        [ProtoEnum]
        ScratchersV2MainMenu,

        [ProtoEnum]
        ScratchersV2,

    }

}
