/*
 * Fills the shared find-friends row with the label Search by ID and, on press, asks
 * SocialSuiteHelper to open the friend search popup.
 */
using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialFindFriendsItem
{
    internal class SocialFindFriendsSearchByIdViewController : ViewController
    {

        protected override void ViewDidAppear()
        {
            SocialFindFriendsItemView itemView = GetView<SocialFindFriendsItemView>();
            itemView.Init("Search by ID");
            // Paired with the removal in ViewWillDisappear, so presses are handled only while the
            // row is shown.
            itemView.ItemClicked += ItemClickedHandler;
        }

        protected override void ViewWillDisappear()
        {
            SocialFindFriendsItemView itemView = GetView<SocialFindFriendsItemView>();
            itemView.ItemClicked -= ItemClickedHandler;
        }



        private void ItemClickedHandler(object sender, EventArgs eventArgs)
        {
            Singleton<SocialSuiteHelper>.Instance.OpenSearchFriendPopup();
        }
    }
}
