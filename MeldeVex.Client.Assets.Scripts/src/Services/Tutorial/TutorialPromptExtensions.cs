/*
 * Groups tutorial prompts into social and tournament sets, so callers can test a prompt's category
 * with Contains. Each property builds its set on first read and caches it in a static field. Every
 * later read returns that same mutable instance, so a change made through one caller is seen by
 * all.
 */
using System.Collections.Generic;
using MeldeVex.Common.Models.Tutorial;

namespace MeldeVex.Client.Assets.Scripts.Services.Tutorial
{
    public static class TutorialPromptExtensions
    {
        private static HashSet<TutorialPrompt> _socialPrompts;

        public static HashSet<TutorialPrompt> SocialPrompts
        {
            get
            {
                // The null check makes construction happen only once, and the set is reused
                // afterwards.
                if (_socialPrompts == null)
                    _socialPrompts = new HashSet<TutorialPrompt>
                    {
                        TutorialPrompt.SocialHeaderShown,
                        TutorialPrompt.HomeScreenFriendsRowContainsRow,
                        TutorialPrompt.ShowReminderNotYetFinishedFriendship,
                        TutorialPrompt.HomeScreenHasChallengeableFriends,
                        TutorialPrompt.FriendsScreenFirstTabActiveBuddyRow,
                        TutorialPrompt.FriendsScreenChallengeableIndicator,
                        TutorialPrompt.FreeSpinPromptEnabled,
                        TutorialPrompt.FreeSpinOfferText,
                        TutorialPrompt.FreeSpinOfferTimeText
                    };
                return _socialPrompts;
            }
        }

        private static HashSet<TutorialPrompt> _tournamentPrompts;

        /// <summary>
        /// Holds both cashier-window prompts, the requirements-menu prompt and the tournaments
        /// cashier button prompt.
        /// </summary>
        public static HashSet<TutorialPrompt> TournamentPrompts
        {
            get
            {
                // Built lazily in the same way as SocialPrompts.
                if (_tournamentPrompts == null)
                    _tournamentPrompts = new HashSet<TutorialPrompt>
                    {
                        TutorialPrompt.CashierWindowOpened,
                        TutorialPrompt.RequirementsMenuOpened,
                        TutorialPrompt.CashierWindowOpened2,
                        TutorialPrompt.TournamentsCashierButtonVisible
                    };

                return _tournamentPrompts;
            }
        }
    }
}
