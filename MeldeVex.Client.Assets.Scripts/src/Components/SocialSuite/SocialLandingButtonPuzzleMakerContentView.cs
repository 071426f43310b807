/*
 * Holds two areas that are shown one at a time: a puzzle board image with its category, and a
 * prompt to make puzzles. Init hides both until the controller knows whether any puzzles exist.
 * After that, ShowPromptToPuzzleMaker(true) shows only the prompt and false shows only the puzzle
 * area.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SocialLandingButtonPuzzleMakerContentView : View
    {
        [SerializeField]
        private Transform _puzzleContainer = null;

        [SerializeField]
        private Transform _advertisingContainer = null;

        [SerializeField]
        private UITexture _puzzleBoardTexture = null;

        [SerializeField]
        private UILabel _puzzleCategoryName = null;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        /// <summary>
        /// Write-only properties that push the value straight into the board texture and category
        /// label.
        /// </summary>
        internal Texture2D PuzzleBoardImage
        {
            set { _puzzleBoardTexture.SafeSetTexture(value); }
        }

        internal string Category
        {
            set { _puzzleCategoryName.SafeSetText(value); }
        }

        internal void Init()
        {
            _puzzleContainer.SafeDeactivate();
            _advertisingContainer.SafeDeactivate();
        }

        internal void ShowPromptToPuzzleMaker(bool show)
        {
            _puzzleContainer.SafeSetActive(!show);
            _advertisingContainer.SafeSetActive(show);
        }
    }
}
