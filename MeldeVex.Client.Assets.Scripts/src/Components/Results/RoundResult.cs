/*
 * Holds one round's puzzle and the list of per-player results, with lookup by user id and cloning.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.Results
{
    public class RoundResult : ICloneable
    {
        public string RoundId { get; set; }
        public Puzzle Puzzle { get; set; }
        public List<ResultPlayer> Players { get; set; }

        public object Clone()
        {
            // MemberwiseClone alone would share the Players list with the original.
            var clone = this.MemberwiseClone() as RoundResult;
            // The clone gets the list returned by Players.Clone() instead.
            clone.Players = Players.Clone();
            return clone;
        }

        public ResultPlayer GetPlayerById(int userId)
        {
            // Returns null when the list is null or no player has that id.
            return Players == null ? null : Players.Find(showPlayer => showPlayer.UserId == userId);
        }

        public PuzzleType GetPuzzleType()
        {
            // Puzzle must be set before this is called.
            return Puzzle.PuzzleType;
        }
    }
}
