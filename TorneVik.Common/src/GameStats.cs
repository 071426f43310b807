/*
 * Collects per-player results for one game. GameStats keys a PlayerSingleGameStats record by user
 * id. Each player must first be registered through exactly one Add method (winner, loser, resigned
 * or tie), which fixes that outcome and score. Only after that can completion, score lists and
 * counters be set or the record be read back. Registering an id twice, or touching an id that was
 * never registered, throws InvalidOperationException. PlayerSingleGameStats is also a protobuf-net
 * contract.
 */
using System.Collections.Generic;
using ProtoBuf;

namespace TorneVik.Common
{
    [ProtoContract]
    public class PlayerSingleGameStats
    {
        [ProtoMember(1)]
        public int User { get; set; }
        [ProtoMember(2)]
        public bool Winner { get; set; }
        [ProtoMember(3)]
        public bool Looser { get; set; }
        [ProtoMember(4)]
        public bool Resigned { get; set; }
        [ProtoMember(5)]
        public long Score { get; set; }
        [ProtoMember(6)]
        public bool GameCompleted { get; set; }
        [ProtoMember(7)]
        public bool Tie { get; set; }
        [ProtoMember(8)]
        public Dictionary<string, List<int>> AccumulationStats { get; set; }
        [ProtoMember(9)]
        public Dictionary<string, int> CountStats { get; set; }

        /// <summary>
        /// Delegates with user id 0, so both dictionaries are created on every construction path.
        /// </summary>
        public PlayerSingleGameStats() : this(0)
        {
        }

        public PlayerSingleGameStats(int userId)
        {
            User = userId;
            Winner = false;
            Looser = false;
            Resigned = false;
            Score = 0;
            GameCompleted = false;
            Tie = false;
            AccumulationStats = new Dictionary<string, List<int>>();
            CountStats = new Dictionary<string, int>();
        }
    }

    public class GameStats
    {
        //This is a preliminary data structure. If at any point, we need persistence or backwards added compatibility, we need to stop using dictionaries....
        protected Dictionary<int, PlayerSingleGameStats> PlayerGameStats; // keys are user ids

        public GameStats()
        {
            PlayerGameStats = new Dictionary<int, PlayerSingleGameStats>();
        }

        public void AddWinner(int userId, long score)
        {
            MustNotContain(userId);
            PlayerGameStats.Add(userId, new PlayerSingleGameStats(userId) { Winner = true, Score = score});
        }

        public void AddLooser(int userId, int score)
        {
            MustNotContain(userId);            
            PlayerGameStats.Add(userId, new PlayerSingleGameStats(userId) { Looser = true, Score = score });
        }

        /// <summary>
        /// A resigned player is given no score, so Score stays 0.
        /// </summary>
        public void AddResigned(int userId)
        {
            MustNotContain(userId);
            PlayerGameStats.Add(userId, new PlayerSingleGameStats(userId) { Resigned = true });
        }

        public void AddTie(int userId, int score)
        {
            MustNotContain(userId);            
            PlayerGameStats.Add(userId, new PlayerSingleGameStats(userId) { Tie = true, Score = score});
        }

        public void SetUserCompletedGame(int userId)
        {
            MustContain(userId);
            PlayerGameStats[userId].GameCompleted = true;
        }

        /// <summary>
        /// Replaces any list already stored under statisticsName rather than appending to it, and
        /// stores the given list reference as is.
        /// </summary>
        public void Accumulate(int userId, string statisticsName, List<int> scores)
        {
            MustContain(userId);
            PlayerGameStats[userId].AccumulationStats[statisticsName] = scores;
        }

        /// <summary>
        /// Guard used by every update and read: it throws if the id was never added.
        /// </summary>
        protected void MustContain(int userId)
        {
            if (!PlayerGameStats.ContainsKey(userId))
            {
                throw new System.InvalidOperationException("You must Add a player first");
            }
        }

        /// <summary>
        /// Guard used by the Add methods, so that each user id holds exactly one outcome record.
        /// </summary>
        protected void MustNotContain(int userId)
        {
            if (PlayerGameStats.ContainsKey(userId))
            {
                throw new System.InvalidOperationException("A player with that id has been already added");
            }
        }

        /// <summary>
        /// Overwrites the stored count for this name. Summing across games happens in
        /// Stats.AddSingleGameStats, which increments by this value.
        /// </summary>
        public void Count(int userId, string name, int count)
        {
            MustContain(userId);
            PlayerGameStats[userId].CountStats[name] = count;
        }

        /// <summary>
        /// Returns the live record, so changes made to it show up in this GameStats.
        /// </summary>
        public PlayerSingleGameStats GetStatsForPlayer(int userId)
        {
            MustContain(userId);
            return PlayerGameStats[userId];
        }
    }
}
