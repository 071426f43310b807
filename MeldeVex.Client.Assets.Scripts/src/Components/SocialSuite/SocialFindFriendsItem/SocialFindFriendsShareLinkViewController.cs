/*
 * Fills the shared find-friends row with the label Share ID and, on press, sends a share message
 * through the native share service. The message has a fixed link and subject, and a body that
 * includes the device user's ID.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Services.NativeShare;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialFindFriendsItem
{
    public class SocialFindFriendsShareLinkViewController : ViewController
    {

        protected override void ViewDidAppear()
        {
            SocialFindFriendsItemView itemView = GetView<SocialFindFriendsItemView>();
            itemView.Init("Share ID");
            itemView.ItemClicked += ItemClickedHandler;
        }

        protected override void ViewWillDisappear()
        {
            SocialFindFriendsItemView itemView = GetView<SocialFindFriendsItemView>();
            itemView.ItemClicked -= ItemClickedHandler;
        }



        private void ItemClickedHandler(object sender, EventArgs eventArgs)
        {
            const string Url = "http://freeplay.example/play";
            const string SubjectText = "MeldeVex is a lot of fun! Play now for FREE!";
            // The ID is read when the button is pressed, not when the row appears.
            string contentText = $"Try MeldeVex for FREE! My Friend ID is {Singleton<UserService>.Instance.DeviceUserDtoId}. ";

            Singleton<NativeShareService>.Instance.SendMMS(Url, contentText, SubjectText, string.Empty);
        }
    }
}
