using System;
using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary> 
    /// Master list of timespans
    /// </summary>
    //Previously defined in TorneVik.DataAccess.Tournaments
    [JsonNumeric]
    [ProtoContract]
    public enum TournamentType
    {
        /// <summary>
        /// Indicates an unknown tournament type
        /// </summary>
        [ProtoEnum]
        Unknown = 0,
        /// <summary>
        /// Daily is valid for 24 hours, not 0:00 - 23:59:999 Local time
        /// </summary>
        [ProtoEnum]
        Daily = 1,
        /// <summary>
        /// Weekly is valid for 7 days.  It is not mon-sun, nor anything else range of constant date worthy.
        /// </summary>
        [ProtoEnum]
        Weekly = 2,
        /// <summary>
        /// Monthly is valid for 30 days, same as weekly.
        /// </summary>
        [ProtoEnum]
        Monthly = 3,
        /// <summary>
        /// This is only used in SkeeBall. It might need to be removed from the Game enum to Obsolete. WfS has it there since it shares some database code.
        /// </summary>
        [Obsolete("used in skeeball only", true)]
        Leveled = 4,
        /// <summary>
        /// Premium tournaments never expire. Distinct from regular tournaments.
        /// </summary>
        [ProtoEnum]
        Premium = 5,
        [ProtoEnum]
        FreeToPlay = 6,
        /// <summary>
        /// Scored by the best single show, like Daily.
        /// </summary>
        [ProtoEnum]
        TimeAttack = 7
    }
}
