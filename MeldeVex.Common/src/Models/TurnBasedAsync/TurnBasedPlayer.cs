/*
 * Turn-based game player extending Player with a location, the current round result, a total
 * score, prizes earned and a fast-solve buff amount.
 */
using System.Collections.Generic;
using TorneVik.Common;
using ProtoBuf;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
	[ProtoContract]
	public class TurnBasedPlayer : Player
	{
        [ProtoMember(1)]
        public LocationKey LocationKey { get; set; }

		[ProtoMember(2)]
		public TurnBasedRoundResult Round { get; set; }

		[ProtoMember(3)]
		public int Score { get; set; }

		[ProtoMember(4)]
		public List<Prize> TotalPrizesEarned { get; set; }

	    [ProtoMember(5)] 
        public int FastSolveBuffAmount { get; set; }

	    /// <summary>
	    /// Returns Score minus the round score, or 0 while Score is 0; otherwise Round must be set.
	    /// </summary>
	    public int GetBonusForRound()
	    {
            return Score == 0 ? 0 : Score - Round.Score;
	    }

        /// <summary>
        /// Round score plus bonus. Score 120 with a round of 100 gives 120, Score 0 with a round of
        /// 100 gives 100, and a null Round gives 0.
        /// </summary>
        public int LiveScore
        {
            get { return Round == null ? 0 : Round.Score + GetBonusForRound(); }
        }

		public TurnBasedPlayer() { }

		/// <summary>
		/// Takes over the base Player fields from the given player and starts an empty prize list.
		/// </summary>
		public TurnBasedPlayer(Player player)
		{
			UserId = player.UserId;
			Name = player.Name;
			DisplayName = player.DisplayName;
			Money = player.Money;
			PictureUrl = player.PictureUrl;
            Level = player.Level;
			PlayerType = player.PlayerType;
			VanityItems = player.VanityItems;
			WorldTourLeagueBadgeV2 = player.WorldTourLeagueBadgeV2;
            TotalPrizesEarned = new  List<Prize>();
		}	
	}
}
