/*
 * Holds one puzzle's type, id, difficulty, category data and answer. The answer is upper-cased on
 * every assignment through the property, and the property also derives a letter list from it.
 */
using System.Collections.Generic;
using ProtoBuf;
using System.Linq;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Common.Models.Game
{
    [ProtoContract]
    public class Puzzle
    {
        private string _answer;

        [ProtoMember(1)]
        public PuzzleType PuzzleType { get; set; }

        [ProtoMember(2)]
        public int PuzzleId { get; set; }

        [ProtoMember(3)]
        public int PuzzleDifficulty { get; set; }

        [ProtoMember(4)]
        public string Answer
        {
            get { return _answer; }
            // ToUpper follows the current culture. A null answer stays null instead of throwing.
            set { _answer = value?.ToUpper(); }
        }

        /// <summary>
        /// Builds a new list on each read: Answer goes through RemoveAllWhiteSpace and then
        /// RemoveNonLetters, and each remaining char is cast to Letter.
        /// </summary>
        public List<Letter> TrimmedAnswerAsList { get { return Answer.RemoveAllWhiteSpace().RemoveNonLetters().ToCharArray().Select(source => (Letter)(source)).ToList(); } }

        [ProtoMember(5)]
        public string Category { get; set; }

        [ProtoMember(6)]
        public string CategoryFamily { get; set; }
    }
}
