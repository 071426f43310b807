using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Common.Models.WorldTourLeague;
using TorneVik.Common;

namespace MeldeVex.Common.Models.Game
{
    /// <summary>
    /// Player adds money to BasePlayer; equality still uses only UserId.
    /// </summary>
    [ProtoContract]
	[ProtobufGenericType(typeof(Dictionary<int, Player>))]
    public class Player : BasePlayer
    {
        /// <summary>
        /// Turn numbers run from 0 to 2 (GameProgressManager), so a game with no turn assigned
        /// carries -1 as its current turn.
        /// </summary>
        public enum PlayerTurn
        {
            NoTurn = -1
        }

        private double _money = TorneVik.Common.ObfuscatorUtility.MaskedZero;

        [ProtoMember(1)]
        public int Money { get { return TorneVik.Common.ObfuscatorUtility.UnobfuscateValue(_money); }
            set { _money = TorneVik.Common.ObfuscatorUtility.ObfuscateValue(value); }
        }

        public override bool Equals(object obj)
        {
            Player other = obj as Player;
            // Yields false for null or non-Player objects, since the null-propagated UserId never
            // equals an int.
            return other?.UserId == UserId;
        }

        public override int GetHashCode()
        {
            // Uses only UserId, so the hash matches Equals and stays stable when money changes.
            return UserId.GetHashCode();
        }

    }
}
