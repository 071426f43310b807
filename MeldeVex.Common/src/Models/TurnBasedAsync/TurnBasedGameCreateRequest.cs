/*
 * Protobuf request for creating a turn-based game, naming the opponent, how the game was started,
 * the tutorial type and any phantom opponent details. IsValid extends the base request validation
 * with rules that depend on StartContext: phantom starts need a Facebook phantom id, and other
 * non-random starts need some way to identify the opponent. Errors are collected on the base
 * result, so the caller sees every failure at once.
 */
using System;
using ProtoBuf;
using TorneVik.Common;

namespace MeldeVex.Common.Models.TurnBasedAsync
{
    [ProtoContract]
    public class TurnBasedGameCreateRequest : Request
    {
        [ProtoMember(1)]
        [WithTitle("Opponent Name", description: "Necessary for display purposes only when StartContext is not equal to RANDOM")]
        public string OpponentName { get; set; }

        /// <summary>
        /// Marked obsolete but still read by IsValid as one way to name the opponent.
        /// </summary>
        [ProtoMember(2)]
        [Obsolete]
        public string OpponentGameCenterPlayerName { get; set; }

        /// <summary>
        /// Nullable: IsValid treats any value, even 0, as naming an opponent.
        /// </summary>
        [ProtoMember(3)]
        [WithTitle("Opponent User Id", description: "Required for certain startContext types")]
        public int? OpponentUserId { get; set; }

        [ProtoMember(4)]
        [WithTitle("Start Context", description: "Method through which this game was entered")]
        public StartContext StartContext { get; set; }

        [ProtoMember(5)]
        [WithTitle("Tutorial Type", description: "Specifies whether this game is a tutorial game, and the type of tutorial game")]
        public TutorialType TutorialType { get; set; }

        /// <summary>
        /// Serialized as field 6 and never checked in IsValid.
        /// </summary>
        [ProtoMember(6)]
        public bool FembotLust { get; set; }

        [ProtoMember(7)]
        [WithTitle("Phantom User Type")]
        public PhantomUserType PhantomUserType { get; set; }

        [ProtoMember(8)]
        [WithTitle("Phantom User Id")]
        public string PhantomUserId { get; set; }

        [ProtoMember(9)]
        [WithTitle(description: "Is this a match where the player can see wedge loot odds and the prize show can be predicted?")]
        public bool IsSpecialContestant { get; set; }

        /// <summary>
        /// Adds to the base result rather than replacing it, so base errors are kept.
        /// </summary>
        public override ValidationResult IsValid()
        {
            var baseResult = base.IsValid();

            // Phantom games need a phantom id and must be Facebook; they skip the opponent check.
            if (StartContext.IsPhantom())
            {
                if(string.IsNullOrEmpty(PhantomUserId))
                {
                    baseResult.AddError("PhantomUserId is required for phantom games");
                }

                // Both phantom checks run independently, so one request can get two errors.
                if(PhantomUserType != PhantomUserType.Facebook)
                {
                    baseResult.AddError("Facebook is the only PhantomUserType supported at this time");
                }
            }
            else if (StartContext != StartContext.Random && string.IsNullOrEmpty(OpponentName) && string.IsNullOrEmpty(OpponentGameCenterPlayerName) && !OpponentUserId.HasValue)
                baseResult.AddError("OpponentName or OpponentUserId is requlred");

            // A non-phantom, non-random start with no opponent name, no game-center name and no
            // user id adds one error; a Random start adds none here.
            return baseResult;
        }


    }
}
