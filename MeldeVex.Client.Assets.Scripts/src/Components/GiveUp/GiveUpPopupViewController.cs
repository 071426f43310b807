/*
 * Decides which leave-show popup to show from the current show's state and reports the player's
 * answer through DismissAction. ViewDidLoad reads ShowService once to pick the layout, dialog and
 * gift box keys, then passes them to the view's Init. While the view is shown, accept maps to true
 * and cancel to false.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Giveup
{
    public class GiveUpPopupViewController : ViewController
    {
        /// <summary>
        /// Set by the creator; it receives true when the player confirms leaving and false when
        /// they cancel or press back.
        /// </summary>
        internal Action<bool> DismissAction;

        protected override void ViewDidLoad()
        {
			AddViewControllerPanel(10000);
			var view = GetView<GiveUpPopupView>();

            // A zero round entry cost marks a social show, which changes only the wording of the
            // general dialog.
            bool isSocialShow = Singleton<ShowService>.Instance.GameRoundEntryRoundCostForCurrentShow.Quantity == 0;
			var title = "End Show?";
			int winStreakLevel = Singleton<ShowService>.Instance.WinStreakLevelForCurrentShow;

			//Vanna's Gift only use this view for shows with a gift box and an active win streak
			bool isVannasGift = Singleton<ShowService>.Instance.CurrentShow.ShowType.HasGiftBox() && winStreakLevel > 0;

            string dialog;
            if (isVannasGift)
            {
				dialog = "Are you sure?\nIf you leave now, you will forfeit the game and your current win streak.";
            }
            else
            {
                dialog = isSocialShow ? "Are you sure you want to leave the show?" : "If you leave now, you will forfeit the game.";
            }

            string giftBoxCommodityKey = null;
            string firstStreakCommodityBoxKey = null;
            // Keys are looked up for the current streak level and for level 0, and the second one
            // feeds the view's streak-lost box texture; for example, with streak 2 the popup shows
            // the box for level 2 beside the box for level 0.
            if (isVannasGift)
            {
                giftBoxCommodityKey = Singleton<GiftBoxService>.Instance.GiftBoxSupposedToWin(winStreakLevel, Singleton<ShowService>.Instance.IsSpecialDestinationShow);
                firstStreakCommodityBoxKey = Singleton<GiftBoxService>.Instance.GiftBoxSupposedToWin(0, Singleton<ShowService>.Instance.IsSpecialDestinationShow);
            }

            view.Init(isVannasGift, title, dialog, winStreakLevel, giftBoxCommodityKey, firstStreakCommodityBoxKey);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<GiveUpPopupView>();
            view.AcceptButtonPressed += AcceptButtonPressedHandler;
            view.CancelButtonPressed += CancelButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<GiveUpPopupView>();
            view.AcceptButtonPressed -= AcceptButtonPressedHandler;
            view.CancelButtonPressed -= CancelButtonPressedHandler;
        }

        private void AcceptButtonPressedHandler(object sender, EventArgs args)
        {
            DismissAction.SafeCall(true);
        }

        private void CancelButtonPressedHandler(object sender, EventArgs args)
        {
            DismissAction.SafeCall(false);
        }
    }
}
