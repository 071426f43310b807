/*
 * Defines turn parameter objects for bots, each subclass fixing its MoveType in its constructor,
 * plus BotAISetup, which bundles a player index, an animation-skip flag and a completion callback
 * taking two booleans.
 */
using System;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots
{
    public class SolveTurnParams : BotTurnParams
    {
        public SolveTurnParams()
        {
            this.MoveType = MoveType.Solve;
        }
    }

    public class PassTurnParams : BotTurnParams
    {
        public PassTurnParams()
        {
            this.MoveType = MoveType.Pass;
        }
    }

    public class WaitTurnParams : BotTurnParams
    {
        public WaitTurnParams()
        {
            this.MoveType = MoveType.Wait;
        }
    }

    public class VowelTurnParams : BotTurnParams
    {
        public VowelTurnParams()
        {
            this.MoveType = MoveType.Vowel;
        }

        /// <summary>
        /// Starts true, so a vowel move asks for a good vowel unless the caller clears it.
        /// </summary>
        public bool GoodVowel = true;
        public bool PrioritizeFrequency;
    }

    public class BotAISetup
    {
        public BotAISetup(int playerIndex, bool skipMoveAnimation, Action<bool, bool> completionHandler)
        {
            this.PlayerIndex = playerIndex;
            this.SkipMoveAnimation = skipMoveAnimation;
            this.CompletionHandler = completionHandler;
        }

        /// <summary>
        /// All three properties have private setters, so a setup's values stay fixed after
        /// construction.
        /// </summary>
        public int PlayerIndex { get; private set; }
        public Action<bool, bool> CompletionHandler { get; private set; }
        public bool SkipMoveAnimation { get; private set; }
    }
}
