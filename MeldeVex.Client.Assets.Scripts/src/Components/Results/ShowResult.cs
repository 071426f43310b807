/*
 * Keeps running money totals for every player in a show. It also answers standings and rank
 * queries for the device's player. The constructor indexes the given Player objects by UserId and
 * keeps them, not copies. AddRoundResult stores the round in the base list and adds each result's
 * Money to the matching player. Queries return clones, so callers cannot change the totals.
 * Standings sort first by solve order in the last round, where both players appear, then by money
 * from high to low. The device player breaks money ties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Results
{
    public class ShowResult : ShowResultBase
    {
        private readonly int _DeviceUserDtoId;


        public ShowResult(Player devicePlayer, IEnumerable<Player> players)
        {
            _DeviceUserDtoId = devicePlayer.UserId;
            // ToDictionary throws if two players share a UserId.
            Players = players.ToDictionary(p => p.UserId, p => p);
        }

        #region Player Score Fields
        private Dictionary<int, Player> Players { get; set; }
        #endregion

        #region AddRoundResult Methods

        public override void AddRoundResult(RoundResult roundResult)
        {
            base.AddRoundResult(roundResult);
            foreach (var showResultPlayer in roundResult.Players)
            {
                // Every player in the round must be in the dictionary, or the lookup throws
                // KeyNotFoundException. The Player objects passed to the constructor are updated
                // in place.
                Players[showResultPlayer.UserId].Money += showResultPlayer.Money;
            }
        }
        #endregion

        #region Query Methods
        public override int GetMoneyOfPlayerWithId(int playerId)
        {
            // Throws KeyNotFoundException for an unknown id.
            return Players[playerId].Money;
        }
        public override Player DevicePlayerClone
        {
            get
            {
                return (Player) Players[_DeviceUserDtoId].Clone();
            }
        }
        public override Player LeadingPlayer
        {
            get
            {
                // First throws when there are no players.
                return PlayerStandings().First();
            }
        }
        public override List<Player> PlayerStandings()
        {
            // Null when no round has been added yet, which skips the solve-order step.
            var lastRound = LastRound;

            var standings =
                Players.Values.Select(p => (Player) p.Clone())
                    .ToList();

            standings.Sort((p1, p2) =>
            {
                //逐渐增加此比较器的力度, 最后一定要保证不相等 (即 compare 方法不会返回 0)
                if (lastRound != null)
                {
                    var p1Rank = lastRound.GetPlayerById(p1.UserId);
                    var p2Rank = lastRound.GetPlayerById(p2.UserId);

                    if (p1Rank != null && p2Rank != null)
                    {
                        // A lower solve order ranks higher. Players missing from the last round
                        // fall through to the money comparison.
                        var rankCompare = p1Rank.SolveOrder.CompareTo(p2Rank.SolveOrder);
                        if (rankCompare != 0)
                        {
                            return rankCompare;
                        }
                    }
                }
                // p2 is compared with p1, so higher money sorts first.
                var moneyCompare = p2.Money.CompareTo(p1.Money);
                var deviceUserCompare = p1.UserId == _DeviceUserDtoId ? -1 : 1;
                // On equal money, the device player sorts ahead. Example: device 300 and other 300
                // puts the device player first.
                return (moneyCompare == 0 && p1 != p2) ? deviceUserCompare : moneyCompare;
            });

            return standings;
        }

        public override bool IsDevicePlayerWinning
        {
            get
            {
                // Compares two fresh clones using Player's == operator.
                return DevicePlayerClone == LeadingPlayer;
            }
        }

        public override int DevicePlayerRank
        {
            get
            {
                var rankings = PlayerStandings();
                var devicePlayer = DevicePlayerClone;
                // IndexOf finds the device clone in the cloned standings by Player equality,
                // giving 0 for first place.
                return rankings.IndexOf(devicePlayer);
            }
        }
        #endregion
    }
}
