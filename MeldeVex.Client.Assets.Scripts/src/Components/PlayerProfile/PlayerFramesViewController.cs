/*
 * Drives the vanity frames screen for one user. Init stores the user id and creates the container
 * list; ViewDidLoad builds the panel and the avatar child, loads the cached profile, and splits
 * every frame into unlocked frames (keyed to a DateTime) and locked frames (keyed to normalized
 * progress), each grouped by category. ViewDidAppear builds two expandable sections from that data
 * and selects the player's current frame, and ViewWillDisappear undoes the subscriptions and
 * removes the section controllers. Selecting a frame in one section clears the other section's
 * selection. For the local player, the selection also updates the header and the avatar preview.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Profiles;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class PlayerFramesViewController : ViewController
    {
        #region Private Properties

        /// <summary>
        /// Name of the first group in every grouped list, holding all frames of the dictionary.
        /// </summary>
        private const string CategoryAllFilterName = "All";
        
        #endregion

        #region Internal Properties

        private int CurrentUserId { get; set; }

        /// <summary>
        /// True only when a user is signed in and the device user is the one being shown; it gates
        /// header updates on selection and is passed to each section.
        /// </summary>
        private bool IsCurrentPlayerLocal
        {
            get { return UserService.Instance.User != null && UserService.Instance.DeviceUserDtoId == CurrentUserId; }
        }

        private List<ExpandableContainerViewController> SectionContainerViewControllers { get; set; }

        private FramesSectionFilteredViewController UnlockedVanityFramesSectionContentVC { get; set; }

        private FramesSectionFilteredViewController LockedVanityFramesSectionContentVC { get; set; }

        private PlayerViewController PlayerViewController { get; set; }

        #endregion

        #region ViewController Impl

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            return new NavigationHeaderStateRequest(HeaderConfig.Minimized());
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Must run before the view loads: GetFramesData reads CurrentUserId and
        /// AddSectionViewController adds to the list created here.
        /// </summary>
        public void Init(int userId)
        {
            CurrentUserId = userId;
            SectionContainerViewControllers = new List<ExpandableContainerViewController>();
        }

        #endregion

        #region Private Properties

        private void UpdatePlayer()
        {
            // Reads the cached profile; the avatar is initialized only when the profile carries a
            // player.
            CurrentPlayerProfile = PlayerProfileService.Instance.GetPlayerProfileCached(CurrentUserId);
            if (CurrentPlayerProfile.Player != null)
            {
                PlayerFramesView framesView = GetView<PlayerFramesView>();

                PlayerViewController.Init(CurrentPlayerProfile.Player,
                    false,
                    null,
                    false,
                    PlayerProfileInfo.OpenContext.MainMenu);
            }
        }

        private GetPlayerProfileResponse CurrentPlayerProfile { get; set; }

        #endregion

        #region Private Properties

        private Dictionary<VanityFrame, DateTime> UnlockedFramesData { get; set; }
        private Dictionary<VanityFrame, float> LockedFramesData { get; set; }
        private List<FrameCategoriesData<DateTime>> GroupedUnlockedFrames { get; set; }
        private List<FrameCategoriesData<float>> GroupedLockedFrames { get; set; }

        #endregion
        
        #region ViewController

        /// <summary>
        /// The panel is added before view.Init because Init reads ControllerPanel's depth. The
        /// avatar child exists before UpdatePlayer because UpdatePlayer initializes it.
        /// </summary>
        protected override void ViewDidLoad()
        {
            PlayerFramesView view = GetView<PlayerFramesView>();
            WoFDebug.Assert(view != null, "PlayerFramesView is null");

            AddViewControllerPanel(760, true);
            view.Init(ControllerPanel);

            PlayerViewController = this.InstantiateChildUiViewController<PlayerViewController>(view.PlayerTransform);
            PlayerViewController.BaseDepth = UISettings.BaseDepths.PlayerProfileDepths.PlayerViewDepth;
            PlayerViewController.DeferRemovalUntilParentDidDisappear = true;
            
            UpdatePlayer();
            // Frame data is gathered once per load; sections are rebuilt from these cached groups
            // on each appear.
            GetFramesData();
        }

        protected override void ViewDidAppear()
        {
            PlayerFramesView view = GetView<PlayerFramesView>();
            view.BackButtonPressed += BackButtonPressedHandler;
            view.ClaimButtonPressed += ClaimButtonPressedHandler;

            SetupSectionsViewControllers();

            // After CoEx waits 2, the table is repositioned and the scroll reset at end of frame,
            // giving newly built sections time to size themselves.
            CoEx.WaitAndCallback(CoEx.Instance, 2, () => RepositionAtEndOfFrame(true));
        }

        /// <summary>
        /// Section controllers are removed and nulled so the next appear builds fresh ones.
        /// Containers are only unsubscribed and dropped from the list here.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            PlayerFramesView view = GetView<PlayerFramesView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.ClaimButtonPressed -= ClaimButtonPressedHandler;

            if (UnlockedVanityFramesSectionContentVC != null)
            {
                UnlockedVanityFramesSectionContentVC.ContentResized -= SectionContentResizedHandler;
                UnlockedVanityFramesSectionContentVC.FrameSelectionChangedEvent -= UnlockedVanityFrameSelectedHandler;

                RemoveChild(UnlockedVanityFramesSectionContentVC);
                UnlockedVanityFramesSectionContentVC = null;
            }

            if (LockedVanityFramesSectionContentVC != null)
            {
                LockedVanityFramesSectionContentVC.ContentResized -= SectionContentResizedHandler;
                LockedVanityFramesSectionContentVC.FrameSelectionChangedEvent -= LockedVanityFrameSelectedHandler;

                RemoveChild(LockedVanityFramesSectionContentVC);
                LockedVanityFramesSectionContentVC = null;
            }

            foreach (ExpandableContainerViewController sectionContainerViewController in SectionContainerViewControllers)
            {
                sectionContainerViewController.ContentMinimized -= SectionContentMinimizedHandler;
            }

            SectionContainerViewControllers.Clear();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// The unlocked section comes first and starts with the player's equipped frame selected.
        /// Its header info is shown directly, whether or not the player is local. The locked
        /// section starts with no selection.
        /// </summary>
        private void SetupSectionsViewControllers()
        {
            UnlockedVanityFramesSectionContentVC = AddSectionViewController<DateTime>(ProfileSectionType.UnlockedFrames);
            UnlockedVanityFramesSectionContentVC.SetFrames(GroupedUnlockedFrames);
            UnlockedVanityFramesSectionContentVC.FrameSelectionChangedEvent += UnlockedVanityFrameSelectedHandler;
            // select the player's current frame
            VanityFrame currentFrame = CurrentPlayerProfile.Player.VanityItems.ToVanityFrame();
            UnlockedVanityFramesSectionContentVC.SelectFrame(currentFrame, true);
            ShowUnlockedFrameInfo(currentFrame);

            LockedVanityFramesSectionContentVC = AddSectionViewController<float>(ProfileSectionType.LockedFrames);
            LockedVanityFramesSectionContentVC.SetFrames(GroupedLockedFrames);
            LockedVanityFramesSectionContentVC.FrameSelectionChangedEvent += LockedVanityFrameSelectedHandler;
        }

        private void GetFramesData()
        {
            List<VanityFrame> allFrames = VanityFrameService.Instance.GetAllVanityFrames();

            UnlockedFramesData = PlayerProfileService.Instance.GetOwnedVanityItemsCached(CurrentUserId);
            WoFDebug.Assert(!UnlockedFramesData.IsNullOrEmpty(), "Player should have at least 3 default frames!");
            GroupedUnlockedFrames = CreateGroupedFrames(UnlockedFramesData);

            // Locked means not owned and not hidden in the profile; e.g. 10 frames with 4 owned
            // and 1 hidden unowned frame gives 5 locked frames.
            List<VanityFrame> lockedFramesList = allFrames.Where(frame => !frame.IsHiddenInProfile && !UnlockedFramesData.ContainsKey(frame)).ToList();
            LockedFramesData = GetVanityFramesProgressDict(lockedFramesList);
            GroupedLockedFrames = CreateGroupedFrames(LockedFramesData);
        }

        /// <summary>
        /// The result starts with an "All" entry holding the whole dictionary, then one entry per
        /// category in the order the service returns them, each keeping its original values. For
        /// example, owned frames A and B in category X and C in category Y yield All{A,B,C},
        /// X{A,B}, Y{C}.
        /// </summary>
        private List<FrameCategoriesData<T>> CreateGroupedFrames<T>(Dictionary<VanityFrame, T> framesData)
        {
            List<FrameCategoriesData<T>> groupedFrames = new List<FrameCategoriesData<T>>();

            List<VanityFrame> framesList = framesData.Keys.ToList();
            Dictionary<string, List<VanityFrame>> frameGroups = VanityFrameService.Instance.GroupVanityFramesByCategory(framesList);

            groupedFrames.Add(new FrameCategoriesData<T>(CategoryAllFilterName, framesData));
            foreach (var group in frameGroups)
            {
                // Keeps the entries whose frame is in this category's list, so each frame's date
                // or progress travels with it.
                var framesDict = framesData
                    .Where(frameKvp => frameGroups[group.Key].Contains(frameKvp.Key))
                    .ToDictionary();

                groupedFrames.Add(new FrameCategoriesData<T>(group.Key, framesDict));
            }

            return groupedFrames;
        }

        /// <summary>
        /// Stores each frame's normalized progress; Dictionary.Add throws if the same frame appears
        /// twice in the list.
        /// </summary>
        private Dictionary<VanityFrame, float> GetVanityFramesProgressDict(List<VanityFrame> list)
        {
            var vanityFramesProgressDict = new Dictionary<VanityFrame, float>();
            foreach (VanityFrame frame in list)
            {
                VanityFrameProgress progress = frame.GetProgress();
                vanityFramesProgressDict.Add(frame, progress.NormalizedProgress);
            }

            return vanityFramesProgressDict;
        }

        private FramesSectionFilteredViewController AddSectionViewController<T>(ProfileSectionType type)
        {
            PlayerFramesView view = GetView<PlayerFramesView>();

            // The container sits under the view's content table and is tracked so
            // ViewWillDisappear can unsubscribe from it.
            ExpandableContainerViewController container
                = this.InstantiateChildUiViewController<ExpandableContainerViewController>(view.ContentTransform);
            container.ContentMinimized += SectionContentMinimizedHandler;
            SectionContainerViewControllers.Add(container);

            // The frames controller is loaded by the "FramesSectionFilteredView" name under the
            // container's content root, then handed to the container, which hosts it.
            FramesSectionFilteredViewController framesViewController
                = this.InstantiateChildUiViewController<FramesSectionFilteredViewController>(container.ContentRoot, true, "FramesSectionFilteredView");
            framesViewController.Init(type, IsCurrentPlayerLocal);
            framesViewController.ContentResized += SectionContentResizedHandler;

            container.Init(framesViewController);
            return framesViewController;
        }

        private void BackButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            PlayerProfileManager.Instance.CloseVanityFramesScreen();
        }

        private void SectionContentResizedHandler(object sender, EventArgs args)
        {
            // Layout changes reposition the table without resetting the scroll.
            RepositionAtEndOfFrame();
        }

        private void SectionContentMinimizedHandler(object sender, EventArgs args)
        {
            // The sender is cast so that only container senders trigger a scroll to that
            // container's top.
            ExpandableContainerViewController container = sender as ExpandableContainerViewController;
            if (container != null)
            {
                PlayerFramesView view = GetView<PlayerFramesView>();
                view.ScrollToTarget(container.ContainerTopTransform);
            }
        }

        /// <summary>
        /// Header info changes only for the local player, but the locked section's selection is
        /// always cleared, so at most one frame stays selected across both sections.
        /// </summary>
        private void UnlockedVanityFrameSelectedHandler(object sender, VanityFrameArgs args)
        {
            if (IsCurrentPlayerLocal)
            {
                ShowUnlockedFrameInfo(args.Frame);
            }
            LockedVanityFramesSectionContentVC.SelectFrame(null);
        }
        
        /// <summary>
        /// Mirror of the unlocked handler: shows locked info for the local player and clears the
        /// unlocked selection.
        /// </summary>
        private void LockedVanityFrameSelectedHandler(object sender, VanityFrameArgs args)
        {
            if (IsCurrentPlayerLocal)
            {
                ShowLockedFrameInfo(args.Frame);
            }
            UnlockedVanityFramesSectionContentVC.SelectFrame(null);
        }

        /// <summary>
        /// A null frame clears both texts. Owned frames never show a progress bar or claim button,
        /// and the avatar is shown with the frame marked as not locked.
        /// </summary>
        private void ShowUnlockedFrameInfo(VanityFrame frame)
        {
            PlayerFramesView view = GetView<PlayerFramesView>();
            if (frame != null)
            {
                view.FrameName = frame.Name;
                view.FrameDescription = frame.Description;
            }
            else
            {
                view.FrameName = string.Empty;
                view.FrameDescription = string.Empty;
            }

            view.SetProgressComplete();
            view.EnableClaimButton(false);

            PlayerViewController.EquippedVanityFrame = frame;
            PlayerViewController.IsEquippedVanityFrameLocked = false;
            PlayerViewController.ShowAvatar = true;
        }

        /// <summary>
        /// Three cases, chosen by progress. At 1 or more, the bar hides and the claim button
        /// appears. Otherwise a valid progress fills the bar (e.g. 0.4 shows a 0.4 bar), and an
        /// invalid one hides it; in both of these cases the claim button stays hidden. The avatar
        /// is hidden and the frame is previewed as locked.
        /// </summary>
        private void ShowLockedFrameInfo(VanityFrame frame)
        {
            PlayerFramesView view = GetView<PlayerFramesView>();

            view.FrameName = frame.Name;
                view.FrameDescription = frame.Description;

            VanityFrameProgress progress = frame.GetProgress();
            if (progress.NormalizedProgress >= 1)
            {
                view.SetProgressComplete();
                view.EnableClaimButton(true);
            }
            // unlockable
            else
            {
                if (progress.IsValid)
                {
                    view.SetProgress(progress);
                }
                else
                {
                    view.SetProgressComplete();
                }
                view.EnableClaimButton(false);
            }

            PlayerViewController.EquippedVanityFrame = frame;
            PlayerViewController.IsEquippedVanityFrameLocked = true;
            PlayerViewController.ShowAvatar = false;
        }

        private void RepositionAtEndOfFrame(bool scrollReset = false)
        {
            // The view is checked inside the callback because the screen may have closed before
            // the end of the frame.
            CoEx.CallbackAtEndOfFrame(this, () =>
            {
                PlayerFramesView view = GetView<PlayerFramesView>();
                if (!view.IsInvalidOrDestroyed())
                {
                    view.Reposition();

                    if (scrollReset)
                    {
                        view.ScrollReset();
                    }
                }
            });
        }

        private void ClaimButtonPressedHandler(object sender, EventArgs args)
        {
            // Claiming happens elsewhere; this only opens the achievements menu.
            GameManager.Instance.StartAchievementsMenu();
        }

        #endregion
    }
}
