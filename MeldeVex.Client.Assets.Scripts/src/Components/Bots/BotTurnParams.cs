/*
 * Parameters for a bot turn: a base class carrying the move type, and a spin variant that adds
 * boolean request flags.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Bots {
    public abstract class BotTurnParams {
        public MoveType MoveType;
    }

    public class SpinTurnParams : BotTurnParams {
        public bool RequestBadWedge;
        public bool EnforceRubberbanding;
        public bool RequestMultiLetter;
        public bool GoodConsonant;
        public bool RequestCommon;
        public bool PrioritizeFrequency;
    }
}
