/*
 * Builds the two-tab leaderboard screen. ViewDidLoad creates one content controller per category:
 * the real leaderboard when LeaderboardsService allows it, otherwise an unavailable placeholder
 * with a message. The controllers are appended in enum order, so each category's int value is its
 * index in the TabController. ViewDidLoad then picks the start tab and adds loading-animation and
 * help-button children. Tab and back presses are handled from ViewDidAppear to ViewWillDisappear:
 * a tab press activates that category's index, and a back press hides the tutorial prompt and runs
 * DismissView.
 */
using System;
using System.Collections.Generic;

using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using TorneVik.Common;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Services.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;

namespace MeldeVex.Client.Assets.Scripts.Components.Leaderboards
{
    public class LeaderboardsTabViewController : ViewController
    {
        public override NavigationContentType NavigationContentType
        { 
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest ()
        {
            return new NavigationHeaderStateRequest (HeaderConfig.MinimizedCurrencies(), false);
        }

        /// <summary>
        /// Provide a method to replace what DismissView does.
        /// </summary>
        internal System.Action DismissView { get; set; }

        /// <summary>
        /// When left null, ViewDidLoad sets it to WheelChampionship before it is used.
        /// </summary>
        internal LeaderboardsConstants.LeaderboardsTabCategory? StartTabCategory { get; set; }

        private List<LeaderboardsTabContentViewController> TabbedScrollViewControllers { get; set; }
        private TabController<LeaderboardsTabContentViewController> TabController { get; set; }

        private LeaderboardsConstants.LeaderboardsTabCategory ActiveTabCategory { get; set; }
        private LoadingAnimationViewController LoadingAnimationVC { get; set; }

        private HelpButtonViewController HelpButtonVC { get; set; }

        /// <summary>
        /// Each flag is true only when the real leaderboard, not the placeholder, was created for
        /// that tab.
        /// </summary>
        private bool IsWheelChampionshipTabAllowed { get; set;}
        private bool IsHeadToHeadTabAllowed { get; set;}

        protected override void ViewDidLoad()
        {
            WoFDebug.Assert(
                Singleton<LeaderboardsService>.Instance.IsAccessToLeaderboardsAllowed(AllowedLeaderboards.Any), 
                "All leaderboards are disallowed"
            );

            if(StartTabCategory == null)
            {
                StartTabCategory = LeaderboardsConstants.LeaderboardsTabCategory.WheelChampionship;
            }

            AddViewControllerPanel(700, true);

            TabbedScrollViewControllers = new List<LeaderboardsTabContentViewController>();

            var tabView = GetView<LeaderboardsTabView>();

            tabView.Init();

            // Wheel Championship is added first, so it gets index 0, and Head To Head follows at
            // index 1. Changing this order would break the enum-to-index casts.
            if(Singleton<LeaderboardsService>.Instance.IsAccessToLeaderboardsAllowed(AllowedLeaderboards.WheelChampionship))
            {
                CreateLeaderboardsViewController(LeaderboardsConstants.LeaderboardsTabCategory.WheelChampionship,
                                                 ViewControllerExtensions.InstantiateUiViewController<WorldTourLeaderboardsViewController>(null, false));
                IsWheelChampionshipTabAllowed = true;
            }
            else
            {
                var vc = ViewControllerExtensions.InstantiateUiViewController<LeaderboardUnavailableViewController>(null, false);
                // Chooses between the "being updated" message while the season update is pending
                // and the "no Championship" message otherwise.
                string message = Singleton<WorldTourLeaderboardsService>.Instance.IsWaitingSeasonUpdate 
                    ? LeaderboardsConstants.LeaderboardsUI.ChampionshipIsUpdating 
                    : LeaderboardsConstants.LeaderboardsUI.ThereIsNoChampionship;
                vc.Init(message);
                CreateLeaderboardsViewController(LeaderboardsConstants.LeaderboardsTabCategory.WheelChampionship, vc);
            }
            if(Singleton<LeaderboardsService>.Instance.IsAccessToLeaderboardsAllowed(AllowedLeaderboards.HeadToHead))
            {
                CreateLeaderboardsViewController(LeaderboardsConstants.LeaderboardsTabCategory.HeadToHead,
                                                 ViewControllerExtensions.InstantiateUiViewController<Scripts.Components.SocialChallengeMenu.Leaderboards.SocialChallengeLeaderboardsViewController>(null, false));
                IsHeadToHeadTabAllowed = true;
            }
            else
            {
                var vc = ViewControllerExtensions.InstantiateUiViewController<LeaderboardUnavailableViewController>(null, false);
                vc.Init(LeaderboardsConstants.LeaderboardsUI.ThereIsNoHeadToHead);
                CreateLeaderboardsViewController(LeaderboardsConstants.LeaderboardsTabCategory.HeadToHead, vc);
            }


            // The requested tab is kept only when both kinds are allowed. For example, a request
            // for HeadToHead (1) when only the championship is allowed becomes 0. When neither
            // kind is allowed, the screen starts on 0.
            int startChildIndex = (int)StartTabCategory.Value;
            if(IsWheelChampionshipTabAllowed && !IsHeadToHeadTabAllowed)
            {
                startChildIndex = (int)LeaderboardsConstants.LeaderboardsTabCategory.WheelChampionship;    
            }
            else if(!IsWheelChampionshipTabAllowed && IsHeadToHeadTabAllowed)
            {
                startChildIndex = (int)LeaderboardsConstants.LeaderboardsTabCategory.HeadToHead;
            }
            else if(!IsWheelChampionshipTabAllowed && !IsHeadToHeadTabAllowed)
            {
                startChildIndex = (int)LeaderboardsConstants.LeaderboardsTabCategory.WheelChampionship;
            }

            // The controller list and tabView.Tabs are passed together, so entry i in the list is
            // paired with tab i.
            TabController = new TabController<LeaderboardsTabContentViewController>(TabbedScrollViewControllers, tabView.Tabs, startChildIndex, true);

            LoadingAnimationVC = this.InstantiateChildUiViewController<LoadingAnimationViewController>(tabView.LoadingAnimAnchor, false);

            HelpButtonVC = this.InstantiateChildUiViewController<HelpButtonViewController>(tabView.HelpButtonSpawnContainer.transform);
            HelpButtonVC.Setup(
                HelpShiftSettings.WheelChampionshipId,
                tabView.HelpButtonSpawnContainer,
                false
            );
        }

        /// <summary>
        /// Tags the controller with its category and names its game object from the enum text, for
        /// example "HeadToHeadLeaderboardViewController". It then parents the controller under the
        /// tab view, adds it as a child, and appends it. The order of these calls to this method
        /// sets each tab's index.
        /// </summary>
        private void CreateLeaderboardsViewController(LeaderboardsConstants.LeaderboardsTabCategory tabCategory, LeaderboardsTabContentViewController viewController)
        {
            viewController.TabCategory = tabCategory;

            viewController.name = tabCategory + "LeaderboardViewController";
            viewController.gameObject.InitTransform(GetView<LeaderboardsTabView>().transform);

            AddChild(viewController, viewController.transform, false);
            TabbedScrollViewControllers.Add(viewController);
        }

        protected override void ViewWillAppear()
        {        
        }

        protected override void ViewDidAppear()
        {
            var tabCategoryView = GetView<LeaderboardsTabView>();
            // Subscriptions made here are removed in ViewWillDisappear.
            tabCategoryView.BackButtonPressed += BackButtonPressedHandler;
            tabCategoryView.WheelChampionshipLeaderboardTabPressed += WheelChampionshipLeaderboardTabPressedHandler;
            tabCategoryView.HeadToHeadLeaderboardTabPressed += HeadToHeadLeaderboardTabPressedHandler;
        }
        
        protected override void ViewWillDisappear()
        {
            var tabCategoryView = GetView<LeaderboardsTabView>();
            tabCategoryView.BackButtonPressed -= BackButtonPressedHandler;
            tabCategoryView.WheelChampionshipLeaderboardTabPressed -= WheelChampionshipLeaderboardTabPressedHandler;
            tabCategoryView.HeadToHeadLeaderboardTabPressed -= HeadToHeadLeaderboardTabPressedHandler;
        }    
            
        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            Singleton<Services.Tutorial.TutorialService>.Instance.HidePrompt(null);            
            
            // DismissView is the action the owner supplies, and it replaces the usual dismissal.
            CoEx.SafeCall(DismissView);
        }

        private void WheelChampionshipLeaderboardTabPressedHandler(object sender, EventArgs args)
        {
            // The enum value is used as the tab index, which matches the order set in ViewDidLoad.
            TabController.Activate((int)LeaderboardsConstants.LeaderboardsTabCategory.WheelChampionship);
        }

        private void HeadToHeadLeaderboardTabPressedHandler(object sender, EventArgs args)
        {
            TabController.Activate((int)LeaderboardsConstants.LeaderboardsTabCategory.HeadToHead);
        }
    }
}
