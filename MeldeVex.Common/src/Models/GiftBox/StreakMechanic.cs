using ProtoBuf;

namespace MeldeVex.Common.Models.GiftBox
{
    /// <summary>
    /// Rules for how a win streak reacts to a loss, defaulting to a plain reset.
    /// </summary>
    [ProtoContract]
    public class StreakMechanic
    {
        /// <summary>
        /// Defaults used by GetDefault: not maintainable, reset on any loss, drop zero positions.
        /// </summary>
        private const bool MaintainableWinStreakDefault = false;
        private const bool ResetStreakOnLossDefault = true;
        private const int PositionDropOnLossDefault = 0;
        
        [ProtoMember(1)]
        // Whether this streak can be maintained upon losing
        public bool MaintainableStreak { get; set; }
        
        [ProtoMember(2)]
        // True if any loss resets the win streak
        public bool ResetStreakOnLoss { get; set; }
 
        [ProtoMember(3)]
        // The amount of ranks to drop in the streak if the user loses and has a maintainable streak 
        public int PositionDropOnLoss { get; set; }

        /// <summary>
        /// Returns a new instance each call, so callers may modify the result freely.
        /// </summary>
        public static StreakMechanic GetDefault()
        {
            return new StreakMechanic
            {
                MaintainableStreak = MaintainableWinStreakDefault,
                ResetStreakOnLoss = ResetStreakOnLossDefault,
                PositionDropOnLoss = PositionDropOnLossDefault
            };
        }
    }
}
