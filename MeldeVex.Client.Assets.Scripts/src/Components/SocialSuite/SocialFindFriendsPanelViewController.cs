/*
 * Builds the Find More Friends panel: three fixed rows for Facebook, search by ID and sharing,
 * then one row per suggested friend from the friends service. As expandable content it describes
 * its container header through ContainerConfig and raises ContainerConfigChanged and
 * ContentResized when rows or expansion change. Suggested rows are rebuilt when the suggested-list
 * update event arrives or a friend is added from a row. A rebuild removes the tracked rows and
 * re-adds them at end of frame, and a flag keeps at most one rebuild queued.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite.SocialFindFriendsItem;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SocialFindFriendsPanelViewController : ViewController, IDomainEventHandler, IExpandableContent,
        IDomainEventHandler<SuggestedFriendsListUpdatedEvent>
    {


        public event EventHandler ContentResized;
        public event EventHandler ContainerConfigChanged;



        /// <summary>
        /// Holds only the suggested-friend rows; the three fixed rows are not tracked, so they
        /// survive every rebuild.
        /// </summary>
        private List<SocialFindFriendsSuggestedFriendViewController> FindFriendsItemVCs { get; set; }

        /// <summary>
        /// True while an end-of-frame rebuild is queued; cleared just before that rebuild runs.
        /// </summary>
        private bool rebuildPending;



        public ExpandableContainerConfig ContainerConfig
        {
            get
            {
                // Built fresh on each read, so the toggle state follows the current row count.
                return new ExpandableContainerConfig
                {
                    HeaderTitleText = "Find More Friends",
                    HeaderTitlePositionCentered = false,
                    HeaderButtonState = ExpandableContainerView.ButtonState.Hidden,
                    ToggleButtonState = AllowExpanding ? ExpandableContainerView.ButtonState.Available : ExpandableContainerView.ButtonState.Hidden,
                };
            }
        }

        public void Expand(bool expand)
        {
            SocialFindFriendsPanelView panelView = GetView<SocialFindFriendsPanelView>();
            panelView.SetExpanded(expand);

            // Raised after the foldout changes so the container can lay out around the new height.
            ContentResized.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Nothing to do, since ContainerConfig keeps the header button hidden.
        /// </summary>
        public void ContainerHeaderButtonPressed()
        {
        }


        private bool AllowExpanding
        {
            get
            {
                SocialFindFriendsPanelView panelView = GetView<SocialFindFriendsPanelView>();
                // With MaxItemsVisible 3, the three fixed rows plus two suggestions give 5 > 3 and
                // the toggle shows; with no suggestions 3 > 3 is false and it is hidden.
                return panelView.ChildCount > panelView.MaxItemsVisible;
            }
        }


        protected override void ViewDidLoad()
        {
            // Created before AddItems because the first refresh reads its Count.
            FindFriendsItemVCs = new List<SocialFindFriendsSuggestedFriendViewController>();
            AddItems();

            // Registered once here and unregistered in ViewWillDisappear; a panel that has
            // disappeared is disposed and never shown again.
            DomainEvents.RegisterDomainEventHandler<SuggestedFriendsListUpdatedEvent>(this);
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler<SuggestedFriendsListUpdatedEvent>(this);
        }



        internal void AddItem(ViewController obj)
        {
            WoFDebug.Assert(obj != null, "Trying to add null object to category");

            // Registered as a child first, then its game object is placed in the foldout grid.
            AddChild(obj, obj.transform);
            GetView<SocialFindFriendsPanelView>().AddToGrid(obj.gameObject);
        }

        private void AddFacebookItem()
        {
            SocialFindFriendsFacebookViewController fbInviteVC = ViewControllerExtensions.InstantiateUiViewController<SocialFindFriendsFacebookViewController>(null);
            AddItem(fbInviteVC);
        }

        private void AddSearchByIdItem()
        {
            SocialFindFriendsSearchByIdViewController searchByIdVC = ViewControllerExtensions.InstantiateUiViewController<SocialFindFriendsSearchByIdViewController>(null);
            AddItem(searchByIdVC);
        }

        private void AddShareItem()
        {
            // Unlike the other rows, this one is created from a named view instead of null.
            string shareVCName = "SocialFindFriendsShareAndroidView";
            SocialFindFriendsShareLinkViewController shareVC = ViewControllerExtensions.InstantiateUiViewController<SocialFindFriendsShareLinkViewController>(shareVCName);
            AddItem(shareVC);
        }

        private void AddFindFriendsItem(BasePlayer player)
        {
            SocialFindFriendsSuggestedFriendViewController findFriendVC = ViewControllerExtensions.InstantiateUiViewController<SocialFindFriendsSuggestedFriendViewController>(null);
            // The row's friend-added callback is a full refresh of the suggested rows.
            findFriendVC.Init(player, RefreshFindFriendsItems);
            AddItem(findFriendVC);

            FindFriendsItemVCs.Add(findFriendVC);
        }

        private void AddItems()
        {
            AddFacebookItem();
            AddSearchByIdItem();
            AddShareItem();

            // On this first call no row is tracked and no rebuild is pending, so suggestions are
            // added synchronously after the fixed rows.
            RefreshFindFriendsItems();

            GetView<SocialFindFriendsPanelView>().UpdateFoldoutState();
        }

        private void RefreshFindFriendsItems()
        {
            Action addFriends = () =>
            {
                // The suggested list is read when the closure runs, so a deferred rebuild uses the
                // list as it stands at end of frame.
                foreach (BasePlayer player in Singleton<FriendsService>.Instance.SuggestedFriends.ToBasePlayers())
                {
                    AddFindFriendsItem(player);
                }

                GetView<SocialFindFriendsPanelView>().UpdateFoldoutState();
                // Config is re-sent because the new row count can change whether the toggle is
                // offered.
                ContainerConfigChanged.InvokeIfNotNull(this);
                ContentResized.InvokeIfNotNull(this);
            };

            // Rows are added directly only when none are shown and none are queued; any other case
            // goes through removal and the deferred rebuild.
            if (FindFriendsItemVCs.Count == 0 && !rebuildPending)
            {
                addFriends.SafeCall();
            }
            else
            {
                foreach (SocialFindFriendsSuggestedFriendViewController findFriendsVC in FindFriendsItemVCs)
                {
                    RemoveChild(findFriendsVC);
                }

                // The list is cleared at once; a second refresh in the same frame relies on the
                // rebuild that is already pending.
                FindFriendsItemVCs.Clear();

                // If two refreshes come in one frame, the first removes the rows and queues the
                // rebuild; the second finds the list empty but the flag set, removes nothing and
                // queues nothing, so one rebuild runs.
                if (!rebuildPending)
                {
                    rebuildPending = true;
                    CoEx.Instance.CallbackAtEndOfFrame(() =>
                    {
                        rebuildPending = false;
                        addFriends.SafeCall();
                    });
                }
            }
        }

        public void Handle(SuggestedFriendsListUpdatedEvent evt)
        {
            // Arrives only while registered, between ViewDidLoad and ViewWillDisappear.
            RefreshFindFriendsItems();
        }
    }
}
