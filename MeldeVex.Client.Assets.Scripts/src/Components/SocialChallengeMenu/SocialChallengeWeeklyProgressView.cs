/*
 * Displays weekly challenge progress: a countdown header, current and next rank badges with their
 * titles, and an XP progress bar. The UI references are assigned through serialized fields. The
 * controller calls Init once, then UpdateRank and RefreshXP as data arrives. RefreshXP animates
 * the bar and, when the animation ends, switches the fill sprite and the challenge-met or progress
 * label. AlwaysShowTotalScore changes both steps: the bar's end value is not clamped and the
 * labels are not toggled.
 */
using System;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeWeeklyProgressView : View
    {
        [SerializeField] [Header("Header")] private GameObject _headerRoot;
        [SerializeField] private UILabel _headerLabel;

        [SerializeField] [Header("Rank")] private GameObject _rankRoot;
        [SerializeField] private UILabel _currentRankLabel;

        [SerializeField] [Header("Title")] private GameObject _titleRoot;
        [SerializeField] private UILabel _currentTitleLabel;
        [SerializeField] private UILabel _nextTitleLabel;

        [SerializeField] [Header("Progress Bar")] private XPProgressBarCell _xpProgressBarCell;
        [SerializeField] private UIButton _xpProgressBarButton;

        [SerializeField] private UITexture _currentSocialRankTexture;
        [SerializeField] private UITexture _nextSocialRankTexture;

        [SerializeField] private Transform _simpleVersionTitleAnchor;
        [SerializeField] private Transform _fullVersionTitleAnchor;

        [SerializeField]
        private UISprite _xpFillSprite;

        [SerializeField]
        private UILabel _challengeMetLabel;

        [SerializeField]
        private GameObject _progressLabel;

        /// <summary>
        /// When true, the bar may run past the target, and the challenge-met and progress labels
        /// keep whatever state they already have.
        /// </summary>
        internal bool AlwaysShowTotalScore { get; set; }

        internal event EventHandler ProgressBarPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        internal string HeaderText
        {
            // The value is the remaining-time text; the header shows it after the fixed "WEEKLY
            // CHALLENGE ENDS IN " prefix.
            set { _headerLabel.text = string.Format("WEEKLY CHALLENGE ENDS IN {0}", value); }
        }

        internal bool IsSimpleVersion
        {
            set
            {
                // The simple version hides the rank and title sections and moves the header to the
                // simple anchor; the full version shows both sections and uses the full anchor.
                _rankRoot.SafeSetActive(!value);
                _titleRoot.SafeSetActive(!value);

                _headerRoot.gameObject.transform.position = value ? _simpleVersionTitleAnchor.position : _fullVersionTitleAnchor.position;
            }
        }

        /// <summary>
        /// Write-only. It is applied only from the RefreshXP completion callback, after the bar
        /// animation ends.
        /// </summary>
        private bool IsChallengeMet
        {
            set
            {
                if (!AlwaysShowTotalScore)
                {
                    _challengeMetLabel.SafeSetActive(value);
                    _progressLabel.SafeSetActive(!value);
                }

                // The full-meter sprite marks a met challenge; otherwise the regular fill sprite
                // is used.
                string spriteName = value ? "meter_lvl_full" : "meter_lvl_fill";
                _xpFillSprite.spriteName = spriteName;
            }
        }

        internal void Init()
        {
            BaseDepth = 10;
            _xpProgressBarCell.CurrencySymbolType = CurrencySymbolType.H2HCurrency;

            // Clicking the bar goes through OnProgressBarPressed and surfaces as
            // ProgressBarPressed.
            _xpProgressBarButton.RegisterOnClickDelegateIfButtonNotNull(OnProgressBarPressed);
        }

        internal void UpdateRank(SocialChallengeLeaderboardRank currentRank, SocialChallengeLeaderboardRank nextRank)
        {
            SetRank(currentRank, true);
            SetRank(nextRank, false);
        }

        /// <summary>
        /// Fills either the current-rank slots or the next-rank slots. Only the current rank also
        /// sets the numeric rank label, from DisplayRank.
        /// </summary>
        private void SetRank(SocialChallengeLeaderboardRank rank, bool isCurrent)
        {
            WoFDebug.Assert(rank != null, "Why you getting a null rank? maybe the player id is wrong?");

            UITexture badgeTexture = isCurrent ? _currentSocialRankTexture : _nextSocialRankTexture;
            UILabel titleLabel = isCurrent ? _currentTitleLabel : _nextTitleLabel;

            titleLabel.text = rank.Title;

            // The badge texture arrives through a callback, possibly after this view is gone, so
            // the callback checks validity before touching the texture.
            Singleton<VanityAssetHelper>.Instance.GetRankTexture(rank, (Texture texture) =>
            {
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }

                badgeTexture.SafeSetTexture(texture);
            }, false);

            if (isCurrent)
            {
                _currentRankLabel.text = rank.DisplayRank.ToString();
            }
        }


        internal void RefreshXP(int level,
                                int startXp,
                                int endXp,
                                int currentLevelXp,
                                int nextLevelXp,
                                float duration,
                                System.Action onComplete = null)
        {
            // Unless AlwaysShowTotalScore is set, the end value is clamped to the range 0 to
            // nextLevelXp. For example, with endXp 1200 and nextLevelXp 1000 the bar stops at
            // 1000; with the flag set it animates to 1200.
            int clampedEndXp = AlwaysShowTotalScore ? endXp : Mathf.Clamp(endXp, 0, nextLevelXp);

            _xpProgressBarCell.RefreshXP(level,
                                           startXp,
                                           clampedEndXp,
                                           currentLevelXp,
                                           nextLevelXp,
                                           duration, () =>
            {
                    // Compares the unclamped endXp, so reaching the target exactly counts as met:
                    // 1000 >= 1000 is true.
                    IsChallengeMet = endXp >= nextLevelXp;
                    CoEx.SafeCall(onComplete);
            });
        }

        internal void ResetHorizontalAnchorsToWidget(UIWidget widget)
        {
            // Copies only the left and right anchors, so the bar spans the given widget
            // horizontally while its vertical anchoring stays as it was.
            _xpProgressBarCell.ProgressWidget.leftAnchor = widget.leftAnchor;
            _xpProgressBarCell.ProgressWidget.rightAnchor = widget.rightAnchor;
        }

        private void OnProgressBarPressed()
        {
            ProgressBarPressed.InvokeIfNotNull(this);
        }
    }
}
