/*
 * Drives a special contestant row. Init must run before the view loads, because ViewDidLoad reads
 * the width reference and player it stores. ViewDidLoad fills in the row and creates a child
 * player profile with chat enabled. Pressing Play shows an activity indicator, asks the games
 * service to create a match-of-the-day game, and starts the social challenge show if a game comes
 * back.
 */
using System;
using UnityEngine;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Common.Enums;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SpecialContestantEntryViewController : ViewController
    {
        private PlayerViewController PlayerVC { get; set; }

        private Transform WidthStretchTransform { get; set; }

        private BasePlayer Player { get; set; }

        /// <summary>
        /// Must be called before the view loads; ViewDidLoad asserts that both values are non-null.
        /// </summary>
        public void Init(Transform widthStretchTransform, BasePlayer player)
        {
            WidthStretchTransform = widthStretchTransform;
            Player = player;
        }

        protected override void ViewDidLoad()
        {
            WoFDebug.Assert(
                WidthStretchTransform != null && Player != null,
                "SpecialContestantEntryViewController: Did you forget to call Init?");

            var view = GetView<SpecialContestantEntryView>();

            view.WidthStretchTransform = WidthStretchTransform;
            view.OpponentName = Player.SafeDisplayName();

            ResizeChildren = true;
            // The profile is created inside the view's spawn container and given depth 30, the
            // same base depth the row view sets for itself.
            PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerProfileSpawnContainer, true);
            PlayerVC.BaseDepth = 30;
            PlayerVC.Init(Player, true, PlayerViewBadgeMode.SocialChallengeLeaderBoard, false, Analytics.AnalyticModels.PlayerProfileInfo.OpenContext.FriendList);
            PlayerVC.AllowChat = true;
        }

        protected override void ViewDidAppear()
        {
            var view = GetView<SpecialContestantEntryView>();
            // Subscribed only while the view is shown and removed in ViewWillDisappear, so
            // repeated appearances do not stack handlers.
            view.PlayPressed += PlayButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView<SpecialContestantEntryView>();
            view.PlayPressed -= PlayButtonPressedHandler;
        }

        private void PlayButtonPressedHandler(object sender, EventArgs args)
        {
            // The indicator stays up until the creation callback runs.
            Singleton<UIService>.Instance.ShowActivityIndicator("Preparing Show Set", true);

            Singleton<SocialChallengeGamesService>.Instance.CreateGame(Singleton<SocialChallengeGamesService>.Instance.MatchOfTheDayRequest,
                AnalyticsStartContext.SpecialContestant, (game) =>
                    {
                        // A null game means no show is started; the indicator is hidden in either
                        // case.
                        if (game != null)
                        {
                                GameManager.Instance.CreateSocialChallengeShow(game);
                        }

                        Singleton<UIService>.Instance.HideActivityIndicator();
                    }, true);


        }

    }

}
