using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Enums;
using TorneVik.Client.Services;
using TorneVik.Common;
using Random = UnityEngine.Random;

namespace MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments
{
    /// <summary>
    /// Translates show states and results into moment types and raises them as domain events for
    /// MagicMomentListener instances.
    /// </summary>
    public static class MagicMomentManager
    {
        /// <summary>
        /// Adding an entry here makes ReactToShowState raise that moment type. States missing from
        /// this table fall back to None in GetMomentType, so they raise nothing. The explicit None
        /// entry behaves the same way.
        /// </summary>
        private static readonly Dictionary<ShowState, MagicMomentType> ShowStateMomentLookup = new Dictionary<ShowState, MagicMomentType>
        {
            // Include any moment types with a 1:1 mapping here.
            {ShowState.None,                            MagicMomentType.None},
            {ShowState.Select,                          MagicMomentType.StateStart_Select},
            {ShowState.Wheel,                           MagicMomentType.StateStart_Wheel},
            {ShowState.LetterSelect,                    MagicMomentType.StateStart_LetterSelect},
            {ShowState.VowelSelect,                     MagicMomentType.StateStart_VowelSelect},
            {ShowState.Solve,                           MagicMomentType.StateStart_Solve},
            {ShowState.HideUI,                          MagicMomentType.StateStart_HideUI},
            {ShowState.BonusLetterSelect,               MagicMomentType.StateStart_BonusLetterSelect},
            {ShowState.BonusVowelSelect,                MagicMomentType.StateStart_BonusVowelSelect},
            {ShowState.LetterComboReveal,               MagicMomentType.StateStart_LetterComboReveal},
            {ShowState.VowelComboReveal,                MagicMomentType.StateStart_VowelComboReveal},
            {ShowState.BonusPlayerLetterComboReveal,    MagicMomentType.StateStart_BonusPlayerLetterComboReveal},
            {ShowState.BotSolving,                      MagicMomentType.StateStart_BotSolving},
            {ShowState.GiveStrike,                      MagicMomentType.StateStart_GiveStrike},
            {ShowState.PromptBuyTries,                  MagicMomentType.StateStart_PromptBuyTries},
            {ShowState.HintTileSelect,                  MagicMomentType.StateStart_HintTileSelect},

            // ShowState.LetterReveal is purposefully excluded from the MomentType lookup.
            // The variability in the # of letters that player may reveal will impede our ability to come up with relevant
            // magic moments applicable to all cases.
            // Players could end up revealing: 1 letter, 5 letters + constant, a combo reveal, a bonus combo reveal, etc.
        };

        /// <summary>
        /// Adding an entry here makes ReactToShowStateResult raise that moment type. Results left
        /// out, such as GuessLetterSelection, resolve to None and are dropped before raising.
        /// </summary>
        private static readonly Dictionary<ShowStateResult, MagicMomentType> ShowStateResultMomentLookup = new Dictionary<ShowStateResult, MagicMomentType>
        {
            // Include any moment types with a 1:1 mapping here.
            {ShowStateResult.None,                  MagicMomentType.None},
            {ShowStateResult.SolveSelected,         MagicMomentType.StateResult_SolveSelected},
            {ShowStateResult.SpinSelected,          MagicMomentType.StateResult_SpinSelected},
            {ShowStateResult.VowelSelected,         MagicMomentType.StateResult_VowelSelected},
            {ShowStateResult.SolveSuccess,          MagicMomentType.StateResult_SolveSuccess},
            {ShowStateResult.SolveFail,             MagicMomentType.StateResult_SolveFail},
            {ShowStateResult.ConsonantGuessed,      MagicMomentType.StateResult_ConsonantGuessed},
            {ShowStateResult.Bankrupt,              MagicMomentType.StateResult_Bankrupt},
            {ShowStateResult.LoseATurn,             MagicMomentType.StateResult_LoseATurn},
            {ShowStateResult.TimeExpired,           MagicMomentType.StateResult_TimeExpired},
            {ShowStateResult.PassSelected,          MagicMomentType.StateResult_PassSelected},
            {ShowStateResult.BackToSelect,          MagicMomentType.StateResult_BackToSelect},
            {ShowStateResult.ShowPrize,             MagicMomentType.StateResult_ShowPrize},
            {ShowStateResult.ComboRevealSuccess,    MagicMomentType.StateResult_ComboRevealSuccess},
            {ShowStateResult.ComboRevealFail,       MagicMomentType.StateResult_ComboRevealFail},
            {ShowStateResult.BotSolveSuccess,       MagicMomentType.StateResult_BotSolveSuccess},
            {ShowStateResult.BotSolveFail,          MagicMomentType.StateResult_BotSolveFail},
            {ShowStateResult.CancelPurchaseTries,   MagicMomentType.StateResult_CancelPurchaseTries},
            {ShowStateResult.HintSelected,          MagicMomentType.StateResult_HintSelected},

            // ShowStateResult.None.RevealWordManagerLetters purposefully excluded from the MomentType lookup.
            // The variability in the # of letters that player may reveal will impede our ability to come up with relevant
            // magic moments applicable to all cases.
            // Players could end up revealing: 1 letter, 5 letters + constant, a combo reveal, a bonus combo reveal, etc.

            // ShowStateResult.GuessLetterSelection purposefully excluded from the MomentType lookup.
            // The variability of results from guessing a letter will impede our ability to come up with relevant
            // magic moments applicable to all cases.
            // Players could end up revealing: 1 letter, 5 letters + constant, player opponent lost tries (and received a strike), player is on quest, etc.
        };

        /// <summary>
        /// Filters out None, so unmapped states and results never reach DomainEvents.
        /// </summary>
        public static void Dispatch(MagicMomentType momentType)
        {
            if (momentType == MagicMomentType.None)
            {
                return;
            }

            Dispatch(new MagicMomentEvent(momentType));
        }

        /// <summary>
        /// Raises without checking for None. Listeners still reject None in DoesEventMatch, so such
        /// an event reaches handlers but triggers nothing.
        /// </summary>
        public static void Dispatch(MagicMomentEvent momentEvent)
        {
            DomainEvents.Raise(momentEvent);
        }

        /// <summary>
        /// For example, ShowState.Wheel raises StateStart_Wheel. ShowState.LetterReveal has no
        /// entry, so it raises nothing.
        /// </summary>
        public static void ReactToShowState(ShowState showState)
        {
            var momentType = GetMomentType(showState);
            Dispatch(momentType);
        }

        public static void ReactToShowStateResult(ShowStateResult showStateResult)
        {
            var momentType = GetMomentType(showStateResult);
            Dispatch(momentType);
        }

        /// <summary>
        /// Uses TryGetValue so unmapped enum values return None instead of throwing
        /// KeyNotFoundException.
        /// </summary>
        private static MagicMomentType GetMomentType(ShowState showState)
        {
            MagicMomentType momentType;
            if (ShowStateMomentLookup.TryGetValue(showState, out momentType))
            {
                return momentType;
            }
            return MagicMomentType.None;
        }

        /// <summary>
        /// Uses TryGetValue so unmapped results return None instead of throwing
        /// KeyNotFoundException.
        /// </summary>
        private static MagicMomentType GetMomentType(ShowStateResult showStateResult)
        {
            MagicMomentType momentType;
            if (ShowStateResultMomentLookup.TryGetValue(showStateResult, out momentType))
            {
                return momentType;
            }
            return MagicMomentType.None;
        }
    }
}
