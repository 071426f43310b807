/*
 * Controls one suggested-friend row. Init stores the player and a callback, then waits until the
 * view is loaded and a further end of frame before spawning a player widget into the row's
 * container and showing the truncated name. Pressing add sends a friend invite with the
 * suggested-friends origin and context. A successful invite triggers the stored callback.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialFindFriendsItem
{
    internal class SocialFindFriendsSuggestedFriendViewController : ViewController
    {
        private PlayerViewController SuggestedPlayerVC { get; set; }

        private BasePlayer Player { get; set; }
        private Action OnFriendAdded { get; set; }


        protected override void ViewDidLoad()
        {
            ResizeChildren = true;
        }

        protected override void ViewDidAppear()
        {
            GetView<SocialFindFriendsSuggestedFriendView>().AddButtonPressed += AddButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            GetView<SocialFindFriendsSuggestedFriendView>().AddButtonPressed -= AddButtonPressedHandler;
        }



        /// <summary>
        /// onComplete is called after the deferred setup even when the view is gone by then and
        /// nothing was built.
        /// </summary>
        public void Init(BasePlayer player, Action onFriendAdded, Action onComplete = null)
        {
            Player = player;
            OnFriendAdded = onFriendAdded;

            ExecuteWhenLoaded(() =>
            {
                GameManager.Instance.DeferToEndOfNextFrame(() =>
                {
                    SocialFindFriendsSuggestedFriendView view = GetView<SocialFindFriendsSuggestedFriendView>();
                    // The view can be destroyed during the wait, so setup is skipped rather than
                    // touching it.
                    if (view != null)
                    {
                        SuggestedPlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerContainer);
                        SuggestedPlayerVC.Init(null, true, null, true, PlayerProfileInfo.OpenContext.SuggestedFriend);
                        SuggestedPlayerVC.AllowChat = true;
                        SuggestedPlayerVC.DeferRemovalUntilParentDidDisappear = true;

                        view.PlayerName = player.TruncatedDisplayName();

                        // The player is set only after the widget is configured, since Init was
                        // given null.
                        SuggestedPlayerVC.ChangePlayer(player);
                    }

                    onComplete.SafeCall();
                });
            });
        }


        private void AddButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            // Uses the player stored by Init, so a press before Init has run has no player to
            // invite.
            FriendsHelper.InviteFriend(Player, FriendRequestOrigin.SuggestedFriends, SocialSuiteInfo.FriendContext.Suggested, error =>
            {
                if (error == null && !GetView<SocialFindFriendsSuggestedFriendView>().IsInvalidOrDestroyed())
                {
                    // The callback runs only on success and while this row is still shown. The
                    // panel then rebuilds every suggested row, which drops the friend just invited
                    // if the service has updated its list.
                    OnFriendAdded.SafeCall();
                }
            });
        }
    }
}
