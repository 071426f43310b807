/*
 * Drives the social challenge request screen and turns its button presses into navigation or game
 * creation. ViewDidLoad adds the help button. If the game list state holds a special contestant
 * who is not blocked, it also adds a child entry for that contestant and the banner texts.
 * Handlers are added on appear and removed on disappear, so a screen shown several times never
 * gets duplicate handlers. The friends, match-me and rematch paths first run the entry cost check
 * and go on only on success; they then pop this controller and raise the next step from the pop's
 * callback.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge
{
    using System;
    using System.Collections.Generic;
    using Utilities;
    using ViewManagement;
    using Extensions;
    using Extensions.CymetecExtensions;
    using Managers;
    using Services.Rewards;
    using MeldeVex.Common.Models.Tutorial;
    using PlayerHeader;
    using MeldeVex.Common.Models.Game;
    using MeldeVex.Common.Models.SuggestedUsers;
    using Constants;
    using Services.Achievements;
    using Help;
    using Configuration;
    using Services.UI;
    using Services.Social;
    using Transitions;
    using SocialSuite;
    using MeldeVex.Common.Models.Achievements;
    using MeldeVex.Common.Models.TurnBasedAsync;
    using MeldeVex.Common.Enums;
    using MeldeVex.Client.Assets.Scripts.Services.Tutorial;

    public class RequestSocialChallengeViewController : ViewController, IStackViewController
    {
        public event EventHandler<PopViewControllerEventArgs> PopViewController;
        public event EventHandler GoToSocialChallengeMenu;
        public event EventHandler GoToFriends;
        public event EventHandler GoToRematch;

        /// <summary>
        /// When set, the back button calls this instead of popping, and passes it a callback that
        /// hides this view so the caller decides when that happens.
        /// </summary>
        public Action<Action> OverrideBackAction
        {
            private get; set;
        }

        private HelpButtonViewController HelpButtonVC { get; set; }
        private InputBlockerViewController InputBlockerVC { get; set; }

        public override NavigationContentType NavigationContentType
        {
            get
            {
                return NavigationContentType.ClaimControl;
            }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Collapsed());
        }

        protected override void ViewDidLoad()
        {
            RequestSocialChallengeView view = GetView<RequestSocialChallengeView>();
            HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(view.HelpButtonSpawnContainer.transform);
            HelpButtonVC.Setup(HelpShiftSettings.SocialId, view.HelpButtonSpawnContainer, false);
            CheckAndCreateSpecialContestant();
        }

        protected override void ViewWillAppear()
        {
            RequestSocialChallengeView view = GetView<RequestSocialChallengeView>();
            // The cost is applied again on every appearance, so a changed configured entry cost
            // shows the next time the screen opens.
            view.SetChallengeCost(GameConfigurations.SocialChallenge.GameEntryCost);
            TutorialService.Instance.CompletePrompt(TutorialPrompt.OpenedRequestSocialChallenge);
        }

        protected override void ViewDidAppear()
        {
            RequestSocialChallengeView view = GetView<RequestSocialChallengeView>();
            view.BackButtonPressed += BackButtonPressedHandler;
            view.FriendsPressed += FriendsPressedHandler;
            view.InvitePressed += InvitePressedHandler;
            view.MatchMePressed += MatchMePressedHandler;
            view.RematchPressed += RematchPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            RequestSocialChallengeView view = GetView<RequestSocialChallengeView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.FriendsPressed -= FriendsPressedHandler;
            view.InvitePressed -= InvitePressedHandler;
            view.MatchMePressed -= MatchMePressedHandler;
            view.RematchPressed -= RematchPressedHandler;
            // Hides any tutorial prompt so it does not stay on screen after this view leaves.
            TutorialService.Instance.HidePrompt();
        }

        private void CheckAndCreateSpecialContestant()
        {
            RequestSocialChallengeView view = GetView<RequestSocialChallengeView>();
            SocialChallengeGameListStateModel state = SocialChallengeGamesService.Instance.GetCurrentState();

            if (state.SpecialContestant != null)
            {
                // A blocked contestant hides the special contestant area, and no entry or banner
                // texts are created for them.
                if (FriendsService.Instance.IsUserBlocked(state.SpecialContestant.UserId))
                {
                    view.SpecialContestantAvailable = false;
                    return;
                }

                SuggestedUser suggestedUser = state.SpecialContestant;
                // The entry is created without a parent, then moved under the spawn container and
                // registered as a child of this controller.
                SpecialContestantEntryViewController specialContestantEntryController = ViewControllerExtensions.InstantiateUiViewController<SpecialContestantEntryViewController>(null, true);
                specialContestantEntryController.ResetTransformToNewParent(view.SpecialContestantSpawnContainer.transform);
                specialContestantEntryController.Init(view.SpecialContestantSpawnContainer.transform, suggestedUser);
                AddChild(specialContestantEntryController, specialContestantEntryController.transform);
                view.SpecialContestantBannerTexts = GetSpecialContestantTexts();
                view.SpecialContestantAvailable = true;
            }
            else
            {
                view.SpecialContestantAvailable = false;
            }
        }

        private string[] GetSpecialContestantTexts()
        {
            // The generic heading always comes first, so the banner has at least one text even
            // when there is no achievement data. Each daily achievement that is a match of the day
            // adds one more text, built from its first reward, which must exist.
            List<string> returnTexts = new List<string>() { "Special Contestant" };
            AchievementResponse achievementState = AchievementService.Instance.AchievementData;

            if (achievementState != null)
            {
                foreach (var kvp in achievementState.DailyAchievements.Meta)
                {
                    foreach (Achievement daily in kvp.Value)
                    {
                        if (daily.IsMatchOfTheDay())
                        {
                            string specialContestantText = SocialChallengeMenuSettings.GetSpecialContestantText(daily.AchievementRewards[0]);
                            returnTexts.Add(specialContestantText);
                        }
                    }
                }
            }

            return returnTexts.ToArray();
        }

        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            if (OverrideBackAction != null)
            {
                // With an override set, no pop event is raised; the override receives a callback
                // that hides this view.
                OverrideBackAction.Invoke(() =>
                {
                    SetViewIsVisible(false, false);
                });
                return;
            }

            // The menu event is raised inside the callback passed with the pop request, so it runs
            // only when the receiver of the pop invokes that callback.
            PopViewController.InvokeIfNotNull(
                this,
                new PopViewControllerEventArgs(() =>
                {
                    GoToSocialChallengeMenu.InvokeIfNotNull(this);
                }
            ));
        }

        private void FriendsPressedHandler(object sender, EventArgs args)
        {
            SocialChallengeGamesService.CheckEntryCost((success) =>
            {
                if (!success)
                {
                    return;
                }

                GotoFriendList();
            });
        }

        private void GotoFriendList()
        {
            PopViewController.InvokeIfNotNull(
                this,
                new PopViewControllerEventArgs(() =>
                {
                    GoToFriends.InvokeIfNotNull(this);
                }
            ));
        }

        private void InvitePressedHandler(object sender, EventArgs args)
        {
            // Invite starts its flow without the entry cost check that the other buttons run.
            SocialChallengeGamesService.Instance.FacebookInviteAndStartPhantomGame();
        }

        private void MatchMePressedHandler(object sender, EventArgs args)
        {
            TutorialService.Instance.HidePrompt();
            SocialChallengeGamesService.CheckEntryCost((success) =>
            {
                if (success)
                {
                    // The indicator stays up through game creation. It is hidden when creation
                    // returns null, or after the show is created in GameCreated. A failed cost
                    // check never shows it.
                    UIService.Instance.ShowActivityIndicator("Preparing Show Set");

                    TurnBasedGameCreateRequest request = new TurnBasedGameCreateRequest()
                    {
                        StartContext = TorneVik.Common.StartContext.Random
                    };
                    RequestRandomGame(request);
                }
            });
        }

        private void RematchPressedHandler(object sender, EventArgs args)
        {
            SocialChallengeGamesService.CheckEntryCost((success) =>
            {
                if (success)
                {
                    PopViewController.InvokeIfNotNull(
                        this,
                        new PopViewControllerEventArgs(() =>
                        {
                            GoToRematch.InvokeIfNotNull(this);
                        }
                    ));
                }
            });
        }

        /// <summary>
        /// forceFreeGame is passed unchanged to CreateGame and then to the service; the only caller
        /// here uses the default of false.
        /// </summary>
        private void RequestRandomGame(TurnBasedGameCreateRequest request, bool forceFreeGame = false)
        {
            CreateGame(request, AnalyticsStartContext.MatchMe, forceFreeGame);
        }

        private void CreateGame(TurnBasedGameCreateRequest request, AnalyticsStartContext analyticsStartContext, bool forceFreeGame = false)
        {
            SocialChallengeGamesService.Instance.CreateGame(request, analyticsStartContext,
                (game) =>
                {
                    // A null game means creation produced no game; only the indicator is hidden,
                    // and this screen stays in place.
                    if (game != null)
                    {
                        GameCreated(game);
                        return;
                    }

                    UIService.Instance.HideActivityIndicator();
                }, forceFreeGame);
        }

        private void GameCreated(TurnBasedGame game)
        {
            // The show is created only when the pop callback runs, and the indicator is hidden
            // whatever success value the show reports.
            PopViewController.InvokeIfNotNull(
                this,
                new PopViewControllerEventArgs(() =>
                {
                    GameManager.Instance.CreateSocialChallengeShow(game, (success) =>
                   {
                       UIService.Instance.HideActivityIndicator();
                   });
                }
            ));
        }
    }
}
