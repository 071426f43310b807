/*
 * Holds the challenge game list's state: games keyed by a string, plus one special contestant and
 * one suggested user.
 */
using System.Collections.Generic;
using MeldeVex.Common.Models.SuggestedUsers;
using MeldeVex.Common.Models.TurnBasedAsync;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeGameListStateModel
    {
        public Dictionary<string, TurnBasedGameListItem> Games { get; set; }
        public SuggestedUser SpecialContestant { get; set; }
        public SuggestedUser SuggestedUser { get; set; }
    }
}
