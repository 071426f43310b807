/*
 * Holds two flags for each of the five select-menu actions. Available decides whether the action's
 * button animation is shown, and Enabled decides whether the button accepts input; SelectView
 * reads them separately. The parameterless constructor sets all ten flags true, and None returns
 * all ten false. SetNoneAvailable clears only availability, and EnableIfAvailable copies
 * availability into enablement.
 */
using MeldeVex.Client.Assets.Scripts.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.Select
{
    public class SelectButtonStates
    {

        public SelectButtonStates()
        {
            VowelAvailable = true;
            SpinAvailable = true;
            SolveAvailable = true;
            PassAvailable = true;
            HintAvailable = true;

            VowelEnabled = true;
            SpinEnabled = true;
            SolveEnabled = true;
            PassEnabled = true;
            HintEnabled = true;
        }

        /// <summary>
        /// The parameters give all five Available flags first, then all five Enabled flags, each
        /// group in the order vowel, spin, solve, pass, hint.
        /// </summary>
        public SelectButtonStates(bool vowelAvailable, bool spinAvailable, bool solveAvailable, bool passAvailable, bool hintAvailable, bool vowelEnabled, bool spinEnabled, bool solveEnabled, bool passEnabled, bool hintEnabled)
        {
            VowelAvailable = vowelAvailable;
            SpinAvailable = spinAvailable;
            SolveAvailable = solveAvailable;
            PassAvailable = passAvailable;
            HintAvailable = hintAvailable;

            VowelEnabled = vowelEnabled;
            SpinEnabled = spinEnabled;
            SolveEnabled = solveEnabled;
            PassEnabled = passEnabled;
            HintEnabled = hintEnabled;
        }

        #region Properties

        public bool VowelAvailable { get; set; }
        public bool SpinAvailable { get; set; }
        public bool SolveAvailable { get; set; }
        public bool PassAvailable { get; set; }
        public bool HintAvailable { get; set; }

        public bool VowelEnabled { get; set; }
        public bool SpinEnabled { get; set; }
        public bool SolveEnabled { get; set; }
        public bool PassEnabled { get; set; }
        public bool HintEnabled { get; set; }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// A preconfigured none option for the select menu
        /// </summary>
        public static SelectButtonStates None
        {
            // Each get builds a new instance, so a caller can change the result without affecting
            // any other holder of None.
            get
            {
                return new SelectButtonStates
                {
                    VowelAvailable = false,
                    SpinAvailable = false,
                    SolveAvailable = false,
                    PassAvailable = false,
                    HintAvailable = false,
                    VowelEnabled = false,
                    SpinEnabled = false,
                    SolveEnabled = false,
                    PassEnabled = false,
                    HintEnabled = false
                };
            }
        }

        public void SetNoneAvailable()
        {
            // Only the Available flags are cleared and the Enabled flags keep their values;
            // calling EnableIfAvailable afterwards disables every button.
            SolveAvailable = false;
            SpinAvailable = false;
            VowelAvailable = false;
            PassAvailable = false;
            HintAvailable = false;
        }

        /// <summary>
        /// This function will set each button's Enabled property to
        /// match it's Available property.
        /// </summary>
        public void EnableIfAvailable()
        {
            // For example, SpinAvailable true and VowelAvailable false give SpinEnabled true and
            // VowelEnabled false, whatever the Enabled flags held before.
            SolveEnabled = SolveAvailable;
            SpinEnabled = SpinAvailable;
            VowelEnabled = VowelAvailable;
            PassEnabled = PassAvailable;
            HintEnabled = HintAvailable;
        }

        #endregion Public Methods
    }
}
