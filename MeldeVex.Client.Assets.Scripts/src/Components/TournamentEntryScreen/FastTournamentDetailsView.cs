/*
 * Shows one fast-play tier: its name, the play button's entry cost and one prize cell per rank.
 * Everything is filled in one pass by Init from the tier DTO, and SetPlayButtonEnabled can change
 * the button afterwards. Back-button and play-button presses are not handled here; they are only
 * raised as events for whichever controller subscribes to them.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    using System;
    using System.Collections.Generic;

    using Common.Models.FastPlay;
    using Common.Models.Tournaments;

    using UnityEngine;
    using static MeldeVex.Client.Assets.Scripts.Constants.UISettings;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Models.Store;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using TorneVik.Common;

    public class FastTournamentDetailsView : View
    {
        [SerializeField] private UIWidget _helpButtonSpawnContainer;
        [SerializeField] private UIWidget _playerAvatarSpawnContainer;
        [SerializeField] private UILabel _tournamentNameLabel;
        [SerializeField] private TournamentPlayButton _playButton;
        /// <summary>
        /// Cells are matched to ranks by position, so cell i shows the prize of rank i in the DTO's
        /// RankPrizes list.
        /// </summary>
        [SerializeField] private List<TournamentDetailPrizeCell> _prizeCells;

        /// <summary>
        /// These containers are exposed so the controller can parent child controllers, such as the
        /// avatar and help button, under them and read their depth.
        /// </summary>
        internal UIWidget PlayerAvatarSpawnContainer { get { return this._playerAvatarSpawnContainer; } }
        internal UIWidget HelpButtonSpawnContainer { get { return this._helpButtonSpawnContainer; } }

        internal event EventHandler BackButtonPressed;
        internal event EventHandler PlayButtonPressed;

        /// <summary>
        /// Responding to the hardware back button sends it through OnBackButtonPressed, which
        /// raises BackButtonPressed.
        /// </summary>
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        /// <summary>
        /// The DTO must be non-null, since its TierName, cost fields and RankPrizes are all read
        /// straight away.
        /// </summary>
        internal void Init(FastPlayTierDto fastPlayTierDto)
        {
            this._playButton.Button.RegisterOnClickDelegateIfButtonNotNull(this.OnPlayButtonPressed);
            this._tournamentNameLabel.text = fastPlayTierDto.TierName;

            // The entry commodity key and quantity are passed together, so the button's cost
            // always pairs a quantity with its own commodity.
            this.SetCurrentShowCost(fastPlayTierDto.EntryCommodityKey, fastPlayTierDto.EntryCommodityQuantity);
            this.SetTournamentPrizes(fastPlayTierDto.RankPrizes);
        }

        internal void SetPlayButtonEnabled(bool enable)
        {
            this._playButton.Button.isEnabled = enable;
        }

        private void SetCurrentShowCost(string entryCommodity, int cost)
        {
            // A negative cost is only logged and is still applied to the button.
            if (cost < 0)
            {
                WoFDebug.LogError("Tournament Entry Cost: cost is somehow < 0!");
            }

            this._playButton.Cost = new Cost(entryCommodity, cost);
        }

        /// <summary>
        /// Fills one cell per rank, using only the first prize of each rank. With 5 cells and 3
        /// ranks, cells 3 and 4 are hidden.
        /// </summary>
        private void SetTournamentPrizes(List<TournamentRankPrize> prizes)
        {
            // When the prize list is null or empty, the cells keep whatever active state they
            // already had.
            if (EnumerableExtensions.IsNullOrEmpty(prizes) || EnumerableExtensions.IsNullOrEmpty(this._prizeCells))
            {
                return;    
            }

            // The loop runs over the cells and not over the prizes, so ranks beyond the cell count
            // are never shown: with 3 cells and 5 ranks, ranks 3 and 4 are dropped.
            for (int index = 0; index < this._prizeCells.Count; index++)
            {
                if (index < prizes.Count)
                {
                    TournamentRankPrize rankPrize = prizes[index];
                    // A rank that has no prizes hides its cell instead of showing it empty.
                    if (!rankPrize.Prizes.IsNullOrEmpty())
                    {
                        this._prizeCells[index].SafeSetActive(true);
                        // Only Prizes[0] is displayed, so any further prizes for the same rank are
                        // not shown.
                        this._prizeCells[index].Quantity = rankPrize.Prizes[0].PrizeQuantityFormat();
                        this._prizeCells[index].CommoditySprite = CommoditySprites.GetSpriteNameForCommodity(rankPrize.Prizes[0].CommodityKey);
                    }
                    else
                    {
                        this._prizeCells[index].SafeSetActive(false);
                    }
                }
                else
                {
                    this._prizeCells[index].SafeSetActive(false);
                }
            }
        }

        public override void OnBackButtonPressed()
        {
            // With no subscriber the press is dropped, so presses that come before a controller
            // subscribes are lost.
            this.BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnPlayButtonPressed()
        {
            this.PlayButtonPressed.InvokeIfNotNull(this);
        }
    }
}
