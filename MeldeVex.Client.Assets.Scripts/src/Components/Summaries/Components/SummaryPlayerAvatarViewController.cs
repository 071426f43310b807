/*
 * Holds one player's summary-card data and pushes it into SummaryPlayerAvatarView, adding sound
 * cues around the view's animations. Init and the setters cache the score kind and text. They
 * apply them immediately only when View is non-null; otherwise ViewDidLoad applies them once the
 * view exists. Loading applies the kind before the text, because the view writes text into the
 * label of whichever kind is current. ViewDidLoad also creates the child PlayerViewController
 * under the avatar anchor, so IsAvatarRetrieved is only usable after load. The animation methods
 * return the view's durations for sequencing.
 */
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Summaries.Components
{
    public class SummaryPlayerAvatarViewController : ViewController
    {
        #region Non-Serialized Fields

        /// <summary>
        /// Cached so text set before the view loads can be applied in ViewDidLoad.
        /// </summary>
        private string _scoreText;
        /// <summary>
        /// Cached kind. It is applied to the view and also picks the sound in SetScoreVisible.
        /// </summary>
        private bool _isScoreMoney;

        #endregion

        #region Properties

        private Player Player { get; set; }

        /// <summary>
        /// Assigned in ViewDidLoad and null before that, so IsAvatarRetrieved must not be read
        /// until the view has loaded.
        /// </summary>
        private PlayerViewController PlayerViewController { get; set; }

        /// <summary>
        /// Numeric score kept alongside the text. It is stored only and never sent to the view by
        /// this class.
        /// </summary>
        public int? Score { get; private set; }

        public bool IsAvatarRetrieved
        {
            get { return PlayerViewController.IsAvatarRetrieved; }
        }

        private string ScoreText
        {
            get { return _scoreText; }
            set
            {
                _scoreText = value;

                // If we are in the view make sure to update appropriately
                if (View != null)
                {
                    ApplyScoreText();
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The text reaches the view at once if it is loaded; the number is only stored.
        /// </summary>
        public void SetScore(string scoreText, int? score)
        {
            ScoreText = scoreText;
            Score = score;
        }

        public bool IsScoreMoney
        {
            set
            {
                _isScoreMoney = value;

                // If we are in the view make sure to update appropriately
                if (View != null)
                {
                    ApplyIsScoreMoney();
                }
            }
        }

        public string ScoreIconSpriteName
        {
            set
            {
                // Unlike the other setters, no field is cached. The assignment is handed to
                // ExecuteWhenLoaded, and the view is fetched and null-checked when that action
                // runs.
                ExecuteWhenLoaded(() =>
                {
                    var view = GetView<SummaryPlayerAvatarView>();
                    if (view != null)
                    {
                        view.ScoreIconSpriteName = value;
                    }
                });
            }
        }

        /// <summary>
        /// Defaults give a non-money score with empty text. The kind is set before the text,
        /// matching ViewDidLoad. Player is read only in ViewDidLoad, so calling Init after load
        /// does not change the shown name or avatar.
        /// </summary>
        public void Init(Player player, bool isScoreMoney = false, string scoreText = "")
        {
            Player = player;
            IsScoreMoney = isScoreMoney;
            ScoreText = scoreText;
        }

        protected override void ViewDidLoad()
        {
            var view = GetView<SummaryPlayerAvatarView>();
            view.PlayerName = Player.SafeDisplayName();
            // Kind first, so the cached text lands in the matching label.
            ApplyIsScoreMoney();
            ApplyScoreText();

            // The avatar child controller is created under the view's anchor, initialised with the
            // main-menu open context, and added as a child.
            PlayerViewController = view.AvatarParent.InstantiateViewController<PlayerViewController>();
            PlayerViewController.Init(Player, openContext: PlayerProfileInfo.OpenContext.MainMenu);
            AddChild(PlayerViewController);
        }

        protected override void ViewDidAppear()
        {
            // Round summaries score card slides in. Avatar plays a slide in sfx pairing with that.
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundSummariesAvatar);
        }

        protected override void ViewWillDisappear()
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundSummariesAvatarFadeout);
        }

        public float PlayRoundWinAnimation()
        {
            var view = GetView<SummaryPlayerAvatarView>();
            // The winner banner sound plays for both win animations; the lose animations play no
            // sound.
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundSummariesWinnerBanner);

            return view.PlayRoundWinAnimation();
        }

        public float PlayShowWinAnimation()
        {
            var view = GetView<SummaryPlayerAvatarView>();
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundSummariesWinnerBanner);

            return view.PlayShowWinAnimation();
        }

        public float PlayRoundLoseAnimation()
        {
            var view = GetView<SummaryPlayerAvatarView>();
            return view.PlayRoundLoseAnimation();
        }

        public float PlayShowLoseAnimation()
        {
            var view = GetView<SummaryPlayerAvatarView>();
            return view.PlayShowLoseAnimation();
        }

        private void ApplyIsScoreMoney()
        {
            var view = GetView<SummaryPlayerAvatarView>();
            view.IsScoreMoney = _isScoreMoney;
        }

        private void ApplyScoreText()
        {
            var view = GetView<SummaryPlayerAvatarView>();
            view.ScoreText = _scoreText;
        }

        public void SetNamebgSprite(string spriteName)
        {
            GetView<SummaryPlayerAvatarView>().SetNamebgSprite(spriteName);
        }

        public float SetScoreVisible(bool visible, bool animated)
        {
            var view = GetView<SummaryPlayerAvatarView>();

            // The sound follows the cached kind and plays only when ScoreText is non-empty,
            // whether the score is being shown or hidden. For example, Init(player) with its
            // defaults leaves the text empty, so no sound plays.
            var audioClip = _isScoreMoney ? AudioClipName.Effects.RoundSummariesDollarAmounts : AudioClipName.Effects.RoundSummariesTime;

            if (!string.IsNullOrEmpty(ScoreText))
            {
                Singleton<AudioManager>.Instance.PlaySound(audioClip);
            }

            return view.ShowScore(visible, animated);
        }

        public float PlayScoreCountUpAnimation()
        {
            var view = GetView<SummaryPlayerAvatarView>();
            // The counter sound plays whatever the kind is, and the view always runs its money
            // count-up animation.
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundSummariesCounter);

            return view.PlayCountUpAnimation();
        }
        #endregion
    }
}
