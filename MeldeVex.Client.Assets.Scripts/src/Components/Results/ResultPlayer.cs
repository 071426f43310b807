/*
 * Holds one player's outcome for a single round, copying identity fields from a Player. Two
 * constructors select the round kind. The standard constructor records turns and solve order and
 * takes money from player.Money. The tossup constructor records money earned and a solve time. A
 * tossup always has a stored solve time, with a missing one kept as float.MaxValue. So
 * HasSolveTime separates tossups from standard rounds, while DidSolveTossUp tells whether the
 * player actually solved. Money applies the rank multiplier only to standard rounds.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Results
{
    public class ResultPlayer : Player
    {
        private readonly float? _solveTime;

        private ResultPlayer(Player player)
        {
            UserId = player.UserId;
            Name = player.SafeDisplayName();
            VanityItems = player.VanityItems;
            // The picture URL is resolved through PlayerProfileService rather than copied from the
            // player.
            PictureUrl = Singleton<PlayerProfileService>.Instance.GetPlayerPictureUrl(player);
        }

        public ResultPlayer(Player player, int turnsCount, int solveOrder)
            : this(player)
        {
            // Standard rounds take the amount from the passed player's Money, not from a separate
            // argument.
            MoneyEarned = player.Money;
            TurnsCount = turnsCount;
            SolveOrder = solveOrder;
        }

        public ResultPlayer(Player player, int moneyEarned, float? solveTime)
            : this(player)
        {
            MoneyEarned = moneyEarned;
            // A player with no solve time is stored as float.MaxValue, so _solveTime always has a
            // value for tossups.
            _solveTime = solveTime.HasValue ? solveTime.Value : float.MaxValue;
        }

        public bool HasSolveTime
        {
            get
            {   
                return _solveTime.HasValue;
            }
        }

        public float SolveTime
        {
            get
            {
                if (!_solveTime.HasValue)
                {
                    // Only standard-round results reach this, since tossup results always store a
                    // time.
                    throw new InvalidOperationException("ResultPlayer is not a tossup round");
                }

                return _solveTime.Value;
            }
        }

        public int MoneyEarned { get; private set; }

        public int TurnsCount { get; private set; }

        public int SolveOrder { get; private set; }

        public bool SolvedFirst
        {
            // Solve order 0 means the player solved first.
            get { return SolveOrder == 0; }
        }

        /// <summary>
        /// Indexed by SolveOrder for standard rounds. There are three entries, so SolveOrder must
        /// be 0 to 2 there.
        /// </summary>
        private static readonly float[] StandardRoundRankMultipliers =
        {
            1f,
            0f,
            0f
        };

        public int Money
        {
            get
            {
                // Example: a standard round with MoneyEarned 500 and SolveOrder 1 gives 500 * 0 =
                // 0, and SolveOrder 0 gives 500. Tossups return MoneyEarned unchanged.
                return _solveTime.HasValue ? MoneyEarned : (int) (MoneyEarned*StandardRoundRankMultipliers[SolveOrder]);
            }
        }

        public bool DidSolveTossUp
        {
            get
            {
                // A time of float.MaxValue marks a tossup the player did not solve.
                return HasSolveTime && SolveTime != float.MaxValue;
            }
        }

        public override object Clone()
        {
            // MemberwiseClone makes a shallow copy, so reference fields such as VanityItems are
            // shared with the original.
            return MemberwiseClone();
        }
    }
}
