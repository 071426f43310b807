/*
 * Displays a fast tournament's leaderboard summary: title, puzzle name, a prize for each rank
 * slot, the player's rank and reward, and rank, play and claim buttons. A controller pushes values
 * through the write-only properties and setters and toggles which buttons are visible. Init must
 * run before clicks are forwarded, since it registers each NGUI click delegate. Every press,
 * including hardware back, leaves the view as an event that carries no data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static MeldeVex.Client.Assets.Scripts.Constants.UISettings;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeaderboards
{
    public class FastTournamentLeaderboardsView : View
    {
        [SerializeField] public Transform ScrollViewSpawnContainer = null;
        [SerializeField] private UILabel _tournamentTitle = null;
        [SerializeField] private UILabel _puzzleName = null;
        [SerializeField] private List<UISprite> _prizesSprite = null;
        [SerializeField] private List<UILabel> _prizesQuantity = null;
        [SerializeField] private UIWidget _yourRewardHeaderContainer = null;
        [SerializeField] private UIWidget _yourRewardContainer = null;
        [SerializeField] private UISprite _yourRewardSprite = null;
        [SerializeField] private UILabel _yourRankLabel = null;
        [SerializeField] private UILabel _yourRewardQuantity = null;
        [SerializeField] private AnimaticCollection _animaticCollection = null;
        [SerializeField] private UIButton _yourRankButton = null;
        [SerializeField] private UIButton _topRanksButton = null;
        [SerializeField] private UIButton _playButton = null;
        [SerializeField] private UIButton _claimButton = null;

        internal event System.EventHandler BackButtonPressed;
        internal event System.EventHandler YourRankButtonPressed;
        internal event System.EventHandler TopRanksButtonPressed;
        internal event System.EventHandler PlayButtonPressed;
        internal event System.EventHandler ClaimButtonPressed;

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse => View.HardwareBackButtonSupport.Respond;

        internal string TournamentTitle
        {
            set
            {
                _tournamentTitle.text = value.ToUpper();
            }
        }

        internal string PuzzleName
        {
            set
            {
                // A null puzzle name clears the label instead of being uppercased.
                _puzzleName.text = (value != null) ? value.ToUpper() : string.Empty;
            }
        }

        internal long? PlayerRank
        {
            set
            {
                // A null rank shows "--" and disables the your-rank button, so it can't be pressed
                // without a rank.
                _yourRankLabel.text = value != null ? value.Value.RankFormat(false) : "--";
                _yourRankButton.isEnabled = value != null;
            }
        }

        /// <summary>
        /// The claim button's world-space position, read from its transform.
        /// </summary>
        internal Vector3 RewardSpawnPoint => _claimButton.transform.position;

        internal void Init()
        {
            BaseDepth = 0;

            _yourRankButton.RegisterOnClickDelegateIfButtonNotNull(OnYourRankButtonPressed);
            _topRanksButton.RegisterOnClickDelegateIfButtonNotNull(OnTopRanksButtonPressed);
            _playButton.RegisterOnClickDelegateIfButtonNotNull(OnPlayButtonPressed);
            _claimButton.RegisterOnClickDelegateIfButtonNotNull(OnClaimButtonPressed);
        }

        internal void SetPrizes(List<TournamentRankPrize> rankPrizes)
        {
            // Iterates over the UI slots, not the prizes, so rank prizes beyond the slot count are
            // never shown; the sprite list needs at least as many entries as the quantity list.
            for (var i = 0; i < _prizesQuantity.Count; i++)
            {
                // Example: with three slots and two rank prizes, slots 0 and 1 are filled and slot
                // 2's sprite is deactivated.
                if (i < rankPrizes.Count)
                {
                    var prizes = rankPrizes[i];
                    if (!prizes.Prizes.IsNullOrEmpty())
                    {
                        // Only ever display 1 prize per allotment
                        var prize = prizes.Prizes[0];
                        _prizesQuantity[i].text = prize.PrizeQuantityFormat();
                        _prizesSprite[i].spriteName = CommoditySprites.GetSpriteNameForCommodity(prize.CommodityKey);
                    }
                    else
                    {
                        // A band with no prizes deactivates only its sprite, and its quantity
                        // label is left unchanged here.
                        _prizesSprite[i].SafeSetActive(false);
                    }
                }
                else
                {
                    _prizesSprite[i].SafeSetActive(false);
                }
            }
        }

        internal void SetRewards(List<Prize> rewards)
        {
            if (!rewards.IsNullOrEmpty())
            {
                // As with the slots, only the first prize is shown.
                var prize = rewards[0];
                _yourRewardQuantity.text = prize.PrizeQuantityFormat();
                _yourRewardSprite.spriteName = CommoditySprites.GetSpriteNameForCommodity(prize.CommodityKey);
            }
            else
            {
                // With no rewards, only the quantity text changes to "--", and the sprite keeps
                // its previous name.
                _yourRewardQuantity.text = "--";
            }
        }

        internal void SetRankButtonsVisible(bool show)
        {
            // Both rank buttons are shown or hidden together.
            _yourRankButton.SafeSetActive(show);
            _topRanksButton.SafeSetActive(show);
        }

        internal void SetClaimButtonVisible(bool show)
        {
            _claimButton.SafeSetActive(show);
        }

        internal void SetPlayButtonVisible(bool show)
        {
            _playButton.SafeSetActive(show);
        }

        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnTopRanksButtonPressed()
        {
            TopRanksButtonPressed.InvokeIfNotNull(this);
        }

        private void OnYourRankButtonPressed()
        {
            YourRankButtonPressed.InvokeIfNotNull(this);
        }

        private void OnPlayButtonPressed()
        {
            PlayButtonPressed.InvokeIfNotNull(this);
        }

        private void OnClaimButtonPressed()
        {
            ClaimButtonPressed.InvokeIfNotNull(this);
        }

        public override ISkippableIntroOutro IntroOutroAnimation => _animaticCollection;
    }
}
