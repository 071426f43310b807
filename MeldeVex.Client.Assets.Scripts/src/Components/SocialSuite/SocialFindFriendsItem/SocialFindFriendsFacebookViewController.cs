/*
 * Drives the Facebook row of the find-friends panel, whose label reads Connect or Invite Friends
 * depending on the Facebook connection. A press while disconnected records the analytics connect
 * context and shows the Facebook incentive alert. After a successful connect the label is
 * refreshed; errors not handled by the standard Facebook error handling raise a generic network
 * alert. A press while connected opens the friend invite.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialFindFriendsItem
{
    public class SocialFindFriendsFacebookViewController : ViewController
    {

        protected override void ViewDidAppear()
        {
            // The label is read afresh on each appear, so it reflects a connection made elsewhere.
            SocialFindFriendsItemView itemView = GetView<SocialFindFriendsItemView>();
            itemView.Init(ItemDescription);
            itemView.ItemClicked += ItemClickedHandler;
        }

        protected override void ViewWillDisappear()
        {
            SocialFindFriendsItemView itemView = GetView<SocialFindFriendsItemView>();
            itemView.ItemClicked -= ItemClickedHandler;
        }



        private string ItemDescription
        {
            get
            {
                return Singleton<FacebookService>.Instance.IsFacebookConnected ? "Invite Friends" : "Connect";
            }
        }



        private void ItemClickedHandler(object sender, EventArgs eventArgs)
        {
            if (!Singleton<FacebookService>.Instance.IsFacebookConnected)
            {
                // Set before the alert so a connect started from it is attributed to the friend
                // list.
                Singleton<AnalyticsService>.Instance.LastFacebookConnectContext = ConnectionInfo.FacebookConnectContext.FriendList;
                Singleton<FacebookService>.Instance.ShowFBIncentivizeAlert((error, switchedAccounts) =>
                {
                    if (error == null)
                    {
                        SocialFindFriendsItemView itemView = GetView<SocialFindFriendsItemView>();

                        // The alert completes later, so the view may be gone by the time it
                        // returns.
                        if (itemView != null)
                        {
                            itemView.Description = ItemDescription;
                        }
                    }

                    if (error != null && !error.HandleStandardFacebookErrors())
                    {
                        Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                    }
                });
            }
            else
            {
                Singleton<FacebookService>.Instance.InviteFriendsIfConnected(null, null);
            }
        }


    }
}
