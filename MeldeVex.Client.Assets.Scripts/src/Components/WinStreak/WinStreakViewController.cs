/*
 * Connects the win streak view to the gift box and inventory services. Init stores the streak
 * level and display flags and hides the description until data arrives. ViewDidLoad or
 * SetStreakLevel then calls UpdateView, which loads the cached gift box list, rebuilds the view's
 * cells and sets the title from the commodity for the current level. PlayProgressAnimation loads
 * the cached streak mechanics and passes them to the view's animation.
 */
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WinStreak
{
    using System;
    using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;

    public class WinStreakViewController : ViewController
    {
        /// <summary>
        /// Null until a level is supplied; while it is null, loading the view builds no cells.
        /// </summary>
        private int? StreakLevel { get; set; }
        private bool NeedAnimateReward { get; set; }
        private bool IsSpecialDestinationShow { get; set; }
        private bool ShowDescription { get; set; }

        #region Lifecycle
        public void Init(int? streakLevel, bool isSpecialDestinationShow, bool descriptionActive = true, bool needAnimateReward = false)
        {
            StreakLevel = streakLevel;
            NeedAnimateReward = needAnimateReward;
            IsSpecialDestinationShow = isSpecialDestinationShow;
            ShowDescription = descriptionActive;

            ExecuteWhenLoaded(() =>
            {
                var winStreakView = GetView<WinStreakView>();
                // Kept hidden until UpdateView applies ShowDescription together with the loaded
                // gift boxes.
                winStreakView.DescriptionActive = false;
            });
        }

        public void SetStreakLevel(int streakLevel)
        {
            StreakLevel = streakLevel;
            // If the view is not usable yet, the stored level is applied later by ViewDidLoad.
            if (!GetView<WinStreakView>().IsInvalidOrDestroyed())
                UpdateView(streakLevel);
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(120, true);
            if (StreakLevel.HasValue)
                UpdateView(StreakLevel.Value);
        }
        #endregion
        #region ANIMATION
        public void PlayProgressAnimation(bool didPlayerWin, Action onComplete = null, bool skipIntro = false)
        {
            // On an error or a null response the animation is skipped and onComplete still runs.
            GiftBoxService.Instance.GetStreakMechanicsCached((streakResponse, error) =>
            {
                if (error != null || streakResponse == null)
                {
                    onComplete?.Invoke();
                    return;
                }
                var winStreakView = GetView<WinStreakView>();
                winStreakView.PlayProgressAnimation(didPlayerWin, streakResponse.StreakMecahnic, onComplete, skipIntro);
            });
        }
        #endregion

        private void UpdateView(int currentStreakLevel)
        {
            var view = GetView<WinStreakView>();
            if (view != null)
            {
                view.DescriptionActive = ShowDescription;
                GiftBoxService.Instance.GetGiftBoxListCached((response, error) =>
                {
                    var giftBoxesList = IsSpecialDestinationShow ? response.SpecialDestinationGiftBoxList() : response.WorldTourGiftBoxList();
                    // Ordering by the integer keys fixes the cell order, and a missing list
                    // becomes empty, so the view then shows no cells.
                    var giftBoxIds = (giftBoxesList ?? new System.Collections.Generic.Dictionary<int, string>()).OrderBy(entry => entry.Key).Select(entry => entry.Value).ToList();
                    view.Init(currentStreakLevel, giftBoxIds, NeedAnimateReward);

                    // The title is left unchanged when no commodity matches the gift box for this
                    // level.
                    var giftBoxIdInCurrentLevel = GiftBoxService.Instance.GiftBoxSupposedToWin(currentStreakLevel, IsSpecialDestinationShow);
                    var wheelCommodity = InventoryService.Instance.FindCommodity(giftBoxIdInCurrentLevel);
                    if (wheelCommodity != null)
                    {
                        view.GiftBoxTitle = GameSettings.WinStreak.GetGiftBoxTitle(wheelCommodity.Name);
                    }
                }, false);
            }
        }
    }
}
