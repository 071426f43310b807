using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Controls.Menu.Cullculator;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    /// <summary>
    /// Friends page of the social landing menu: the friends panel, then the find-friends panel,
    /// each in an expandable container in the scrolling table. Friend rows outside the scroll
    /// view are culled.
    /// </summary>
    public class SocialFriendsListViewController : ViewController, IStackViewController
    {
        public event EventHandler<PopViewControllerEventArgs> PopViewController;

        private List<ExpandableContainerViewController> ContainerVCs { get; set; }

        private ScrollContentCuller ContentCuller { get; set; }

        protected override void ViewDidLoad()
        {
            SocialFriendsListView view = GetView<SocialFriendsListView>();

            UIWidget helpButtonContainer = view.HelpButtonSpawnContainer;
            this.InstantiateChildUiViewController<HelpButtonViewController>(helpButtonContainer.transform).Setup(HelpShiftSettings.FriendsId, helpButtonContainer);

            ContainerVCs = new List<ExpandableContainerViewController>();
            ContentCuller = new ScrollContentCuller(view.ScrollView);

            ContentCuller.AddCullableProvider(AddPanel<SocialFriendsListFriendsPanelViewController>());
            AddPanel<SocialFindFriendsPanelViewController>();
        }

        protected override void ViewDidAppear()
        {
            SocialFriendsListView view = GetView<SocialFriendsListView>();
            view.BackButtonPressed += BackButtonPressedHandler;

            foreach (var containerVC in ContainerVCs)
            {
                containerVC.ContentResized += ContentResizedHandler;
            }

            view.RepositionTable();
        }

        protected override void ViewWillDisappear()
        {
            SocialFriendsListView view = GetView<SocialFriendsListView>();
            view.BackButtonPressed -= BackButtonPressedHandler;

            foreach (var containerVC in ContainerVCs)
            {
                containerVC.ContentResized -= ContentResizedHandler;
            }
        }

        /// <summary>
        /// Rows are culled again only when the scroll position has changed since the last pass.
        /// </summary>
        private void Update()
        {
            if (ContentCuller != null)
            {
                ContentCuller.UpdateIfNeeded();
            }
        }

        private T AddPanel<T>() where T : ViewController, IExpandableContent
        {
            SocialFriendsListView view = GetView<SocialFriendsListView>();

            ExpandableContainerViewController containerVC = this.InstantiateChildUiViewController<ExpandableContainerViewController>(view.ContentParent);
            T panelVC = this.InstantiateChildUiViewController<T>(containerVC.ContentRoot);
            containerVC.Init(panelVC);
            ContainerVCs.Add(containerVC);

            return panelVC;
        }

        /// <summary>
        /// A panel that grows or shrinks moves the rows below it without a scroll, so the table
        /// is laid out again and the rows are culled again once the frame is done.
        /// </summary>
        private void ContentResizedHandler(object sender, EventArgs args)
        {
            GetView<SocialFriendsListView>().RepositionTable();
            CoEx.CallbackAtEndOfFrame(this, () => ContentCuller.UpdateContentCulling());
        }

        private void BackButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(null));
        }
    }
}
