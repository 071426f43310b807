/*
 * Handles navigation between the social challenge screens on a view stack. Each push creates a
 * controller, wires its navigation events to this manager's handlers, and initializes it. The menu
 * leads to the request screen, which leads back to the menu or on to the friends, rematch or
 * Facebook opponent lists. An opponent list leads to the request screen or to Facebook friends.
 * Reaching Facebook friends requires a connected account, and that screen replaces the current top
 * screen.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList;
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components;
using MeldeVex.Common;
using MeldeVex.Common.Models.Shows;
using MeldeVex.Common.Models.TurnBasedAsync;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    public class SocialChallengeMenuManager : StackManager
    {
        #region Properties

        /// <summary>
        /// True only while the menu controller is on top of the stack.
        /// </summary>
        public bool OnSocialChallengeGameList { get { return Peek is SocialChallengeMenuViewController; } }

        #endregion

        #region Pop/ Push

        public void PushSocialChallengeMenu(bool bigTransition, [CanBeNull] ShowEndResponseBase showEndResponse = null)
        {
            SocialChallengeMenuViewController socialChallengeMenuView = PushViewController<SocialChallengeMenuViewController>(true, bigTransition);
            socialChallengeMenuView.GoToRequestSocialChallenge += PushRequestSocialChallengeHandler;
            socialChallengeMenuView.Init(showEndResponse);
            
        }

        public void PushRequestSocialChallenge(bool bigTransition, Action<Action> overrideBackButton = null)
        {
            RequestSocialChallengeViewController requestSocialChallengeViewController = PushViewController<RequestSocialChallengeViewController>(true, bigTransition);
            requestSocialChallengeViewController.GoToSocialChallengeMenu += PushSocialChallengeMenuHandler;
            requestSocialChallengeViewController.GoToFriends += PushFriendsHandler;
            requestSocialChallengeViewController.GoToRematch += PushRematchHandler;
            // Assigned as given, so the default leaves the request screen without an override.
            requestSocialChallengeViewController.OverrideBackAction = overrideBackButton;
        }

        public void PushPlayOpponentMenu(SocialChallengePlayOpponentViewController.OpponentListType opponentType)
        {
            SocialChallengePlayOpponentViewController playOpponentViewController = PushViewController<SocialChallengePlayOpponentViewController>(false, false);
            playOpponentViewController.Init(opponentType);

            playOpponentViewController.GoToRequestSocialChallenge += PushRequestSocialChallengeHandler;
            playOpponentViewController.GoToFacebookFriends += PushFacebookFriendsHandler;
            // Unlike the other pushes, this one also registers the controller with the view
            // manager.
            Singleton<ViewManager>.Instance.AddViewController(playOpponentViewController);
        }

        #endregion

        #region Event Handlers

        private void PushSocialChallengeMenuHandler(object sender, EventArgs args)
        {
            // Pushes triggered by screen events always use the small transition.
            PushSocialChallengeMenu(false);
        }

        private void PushRequestSocialChallengeHandler(object sender, EventArgs args)
        {
            PushRequestSocialChallenge(false);
        }

        private void PushFacebookFriends()
        {
            // Pops the current top first and pushes in the pop's callback, so the Facebook list
            // replaces the screen that raised the event instead of stacking on it.
            PopViewController(
                () =>
                {
                    PushPlayOpponentMenu(SocialChallengePlayOpponentViewController.OpponentListType.Facebook);
                },
                false);
        }

        private void PushFacebookFriendsHandler(object sender, EventArgs args)
        {
            // When the account is not connected, the analytics connect context is recorded before
            // the incentive alert is shown.
            if (!Singleton<FacebookService>.Instance.IsFacebookConnected)
            {
                Singleton<AnalyticsService>.Instance.LastFacebookConnectContext = ConnectionInfo.FacebookConnectContext.SocialChallenge;
                Singleton<FacebookService>.Instance.ShowFBIncentivizeAlert(
                    (error, switchedAccounts) =>
                    {
                        // The list is pushed only if connecting succeeded without switching
                        // accounts and the game is not relaunching; otherwise nothing is pushed.
                        if(error == null && !switchedAccounts && !GameManager.Instance.IsLaunching )
                        {
                            PushFacebookFriends();
                        }
                    },
                    false
                );
            }
            else
            {
                PushFacebookFriends();
            }
        }

        private void PushFriendsHandler(object sender, EventArgs args)
        {
            // Friends and rematch go straight to the opponent list without the Facebook check.
            PushPlayOpponentMenu(SocialChallengePlayOpponentViewController.OpponentListType.Friends);
        }
        
        private void PushRematchHandler(object sender, EventArgs args)
        {
            PushPlayOpponentMenu(SocialChallengePlayOpponentViewController.OpponentListType.Rematch);
        }

        #endregion
    }
}
