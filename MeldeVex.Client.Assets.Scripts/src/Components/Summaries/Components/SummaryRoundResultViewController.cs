/*
 * Fills SummaryRoundResultView with a round's winner or no-winner state and forwards reveal calls
 * to it. Init caches the player, score, puzzle type and visibility, and configures the view only
 * if it is already loaded. ViewDidLoad calls Init again with the cached values, so Init works
 * whether it is called before or after load. A null player selects NoWinner mode. The other
 * methods return the view's animation durations or world positions for the caller's sequencing.
 */
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Summaries.Components
{
    public class SummaryRoundResultViewController : ViewController
    {
        #region Non-Serialized Fields

        private string _score;

        #endregion

        #region Properties

        private Player Player { get; set; }

        /// <summary>
        /// The getter is private and exists so ViewDidLoad can replay the cached value. The setter
        /// pushes the value into a loaded view.
        /// </summary>
        public string Score
        {
            private get { return _score; }
            set
            {
                _score = value;

                // If we are in the view make sure to update appropriately
                if (View != null)
                {
                    var view = GetView<SummaryRoundResultView>();
                    view.Score = _score;
                }
            }
        }

        private PuzzleType PuzzleType { get; set; }

        /// <summary>
        /// When true, Init shows the winner without animation. ShowBackground sets it, so a later
        /// ViewDidLoad brings the content up already visible.
        /// </summary>
        private bool IsContentVisible { get; set; }

        #endregion

        #region Methods

        public void Init(Player player, string score, PuzzleType puzzleType, bool visible)
        {
            Player = player;
            Score = score;
            PuzzleType = puzzleType;
            IsContentVisible = visible;

            // With no view loaded, only the caching above happens; ViewDidLoad calls back into
            // Init later.
            if (View != null)
            {
                var view = GetView<SummaryRoundResultView>();

                if (player != null)
                {
                    view.Init(SummaryRoundResultView.ViewMode.Player);
                    Score = score;
                    view.PlayerName = player.SafeDisplayName();

                    // Every run of this branch with a loaded view creates and adds another avatar
                    // child controller.
                    var playerViewController = view.PlayerAvatarParent.InstantiateViewController<PlayerViewController>();
                    playerViewController.Init(Player, openContext: PlayerProfileInfo.OpenContext.MainMenu);
                    AddChild(playerViewController);
                }
                else
                {
                    view.Init(SummaryRoundResultView.ViewMode.NoWinner);
                }

                // When not visible, the winner content stays hidden until ShowWinner is called.
                if (visible)
                {
                    view.ShowWinner(false);
                }

                var header = string.Empty;
                // Only StandardRound has header text, "Puzzle Round Winner". Any other type logs
                // an error and gets an empty header.
                switch (puzzleType)
                {
                    case PuzzleType.StandardRound:
                        header = string.Format("{0} Winner", "Puzzle Round");
                        break;
                    default:
                        WoFDebug.LogError("Missing summary string text for puzzle type " + puzzleType);
                        break;
                }

                view.Header = header;
            }
        }

        public float ShowWinner()
        {
            var view = GetView<SummaryRoundResultView>();
            return view.ShowWinner(true);
        }

        public float ShowBackground()
        {
            // Marked visible before the animation starts, so a reload shows the content at once.
            IsContentVisible = true;
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundSummariesScoreCard);
            // Score Card Summary fades in, and the text flips up.

            var view = GetView<SummaryRoundResultView>();
            return view.ShowBackground();
        }

        public float ShowScore()
        {
            var view = GetView<SummaryRoundResultView>();
            return view.PlayShowScoreAnimation();
        }

        public float PlayScoreCountUpAnimation()
        {
            var view = GetView<SummaryRoundResultView>();
            return view.PlayScoreCountUpAnimation();
        }

        /// <summary>
        /// Transform.position is in world space, as is the score position below.
        /// </summary>
        public Vector3 GetAvatarPosition()
        {
            var view = GetView<SummaryRoundResultView>();
            return view.PlayerAvatarParent.position;
        }

        public Vector3 GetScorePosition()
        {
            var view = GetView<SummaryRoundResultView>();
            return view.GetScorePosition();
        }

        protected override void ViewDidLoad()
        {
            Init(Player, Score, PuzzleType, IsContentVisible);
        }

        #endregion
    }
}
