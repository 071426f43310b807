/*
 * Shows a player's vanity frames in a profile section. SetData records whether the profile belongs
 * to the local player, then creates a child frame controller for each of at most nine frames,
 * newest date first. For the local player, a click equips the frame through PlayerProfileService.
 * The highlight follows the equipped frame, both at setup and on each EquippedVanityItemsEvent
 * received while the view is visible. For another player, a click selects the frame and shows its
 * tooltip. ClearContent detaches and removes the children.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Utilities.Tooltip;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;
using TorneVik.Client.Services;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class VanityFramesSectionContentView : ProfileSectionContentViewBase
    {
        /// <summary>
        /// Hardware back presses are ignored by this view.
        /// </summary>
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return View.HardwareBackButtonSupport.Ignore; }
        }
    }

    public class VanityFramesSectionContentViewController
        : ProfileSectionContentViewControllerBase,
            IDomainEventHandler<EquippedVanityItemsEvent>
    {
        /// <summary>
        /// Cap on frame cells; frames with older dates beyond it are not shown.
        /// </summary>
        private const int MaxFramesToDisplay = 9;
        private List<VanityFrameViewController> FramesVCs { get; set; }
        private VanityFrameViewController CurrentFrameSelected { get; set; }
        private bool IsCurrentPlayerLocal { get; set; }

        /// <summary>
        /// FramesVCs is created here, so Init must run before SetData or ClearContent.
        /// </summary>
        public override void Init()
        {
            FramesVCs = new List<VanityFrameViewController>();
        }

        /// <summary>
        /// Handlers are detached before each child is removed, so a removed controller no longer
        /// calls back into this one. The list is emptied before the base class clears the rest.
        /// </summary>
        public override void ClearContent()
        {
            foreach (var frame in FramesVCs)
            {
                frame.VanityFrameClicked -= VanityFramePressedHandler;
                frame.VanityFrameSeen -= VanityFrameSeenHandler;
                RemoveChild(frame);
            }
            FramesVCs.Clear();
            base.ClearContent();
        }

        protected override string GetProfileSectionDisplayName()
        {
            return IsCurrentPlayerLocal ? "Equip Frames" : "Recent Frames";
        }

        /// <summary>
        /// Cells are appended on each call, so ClearContent must run first to rebuild the section.
        /// </summary>
        public void SetData(bool isCurrentPlayerLocal, Dictionary<VanityFrame, System.DateTime> framesList)
        {
            IsCurrentPlayerLocal = isCurrentPlayerLocal;

            SetFrames(framesList);
        }

        private void SetFrames(IDictionary<VanityFrame, System.DateTime> framesList)
        {
            // Null or empty input returns before the foldout and action button are updated.
            if (framesList.IsNullOrEmpty()) return;
            
            // For example, twelve frames keep the nine with the latest dates.
            var dateSortedFramesList = framesList.OrderByDescending(kvp => kvp.Value).Take(MaxFramesToDisplay);

            foreach (var frame in dateSortedFramesList)
            {
                CreateFrameView(frame.Key);
            }

            // The equipped frame is matched by key, so it is highlighted only if it is among the
            // cells shown.
            if (IsCurrentPlayerLocal && PlayerProfileService.Instance.EquippedVanityFrame != null)
            {
                SelectFrame(PlayerProfileService.Instance.EquippedVanityFrame);
            }

            var view = GetView<VanityFramesSectionContentView>();
            view.UpdateFoldoutState();
            view.ShouldDisplayActionButton = true;
            view.AdjustButtonPosition();
        }

        private void CreateFrameView(VanityFrame frame)
        {
            var view = GetView<VanityFramesSectionContentView>();
            var frameVC = this.InstantiateChildUiViewController<VanityFrameViewController>();
            frameVC.Frame = frame;
            frameVC.VanityFrameClicked += VanityFramePressedHandler;
            frameVC.VanityFrameSeen += VanityFrameSeenHandler;

            // The new badge appears only on the local player's own frames. Every cell is
            // configured as unlocked with no progress and starts unselected.
            var isNew = IsCurrentPlayerLocal && frame.IsNewUnlocked();
            frameVC.ConfigureViewState(isUnlocked: true, showProgress: false, isNew: isNew);
            frameVC.Select(false);
            FramesVCs.Add(frameVC);
            view.AddContent(frameVC);
        }

        private void VanityFramePressedHandler(object sender, VanityFrameArgs args)
        {
            if (IsCurrentPlayerLocal) EquipVanityFrame(args.Frame);
            else ShowVanityFrameTooltip(args.Frame);
        }

        /// <summary>
        /// Seeing a frame clears its new flag only on the local player's profile.
        /// </summary>
        private void VanityFrameSeenHandler(object sender, VanityFrameArgs args)
        {
            if (IsCurrentPlayerLocal) args.Frame.MarkAsOld();
        }

        /// <summary>
        /// Pressing the frame that is already selected does nothing. The previous frame is captured
        /// before the request so the analytics event can report the change. The activity indicator
        /// is hidden on both the error and success paths. This method never moves the highlight;
        /// that happens only through SelectFrame, which Handle calls on an equipped event.
        /// </summary>
        private void EquipVanityFrame(VanityFrame frame)
        {
            if (CurrentFrameSelected != null && CurrentFrameSelected.Frame.Key == frame.Key) return;

            var oldFrame = CurrentFrameSelected != null ? CurrentFrameSelected.Frame : null;

            Singleton<UIService>.Instance.ShowActivityIndicator("Equipping Frame", true);
            PlayerProfileService.Instance.EquipVanityItems(frame, error =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();

                if (error != null)
                {
                    WoFDebug.LogError(error.Message);
                    Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
                    return;
                }

                Singleton<AnalyticsService>.Instance.TrackVanityFrameChanged(oldFrame, frame,
                    Analytics.AnalyticModels.VanityFrameChangeContext.Profile);
            });
        }

        private void ShowVanityFrameTooltip(VanityFrame frame)
        {
            SelectFrame(frame);

            WoFDebug.Assert(CurrentFrameSelected != null, "Frame VC not found");

            Singleton<TooltipHelper>.Instance.ShowTooltip(frame.Name, frame.Description, CurrentFrameSelected.ViewTransform);
        }

        /// <summary>
        /// Deselects the current cell, then selects the cell whose frame has the same key. If none
        /// matches, CurrentFrameSelected becomes null and nothing is highlighted. The local-player
        /// flag is passed as the second Select argument.
        /// </summary>
        private void SelectFrame(VanityFrame frame)
        {
            if (CurrentFrameSelected != null)
            {
                CurrentFrameSelected.Select(false);
            }

            var foundFrame = FramesVCs.FirstOrDefault(vc => vc.Frame.Key == frame.Key);
            if (foundFrame != null)
            {
                foundFrame.Select(true, IsCurrentPlayerLocal);
            }

            CurrentFrameSelected = foundFrame;
        }

        /// <summary>
        /// Events are ignored when showing another player's profile.
        /// </summary>
        public void Handle(EquippedVanityItemsEvent evt)
        {
            if (IsCurrentPlayerLocal)
            {
                HandleVanityFrameEquipped(evt.EquippedVanityFrame);
            }
        }

        private void HandleVanityFrameEquipped(VanityFrame frame)
        {
            SelectFrame(frame);
        }

        /// <summary>
        /// The handler is registered only while the view is visible, and ViewWillDisappear
        /// unregisters it. Equip events that arrive while the view is hidden therefore do not move
        /// the selection.
        /// </summary>
        protected override void ViewDidAppear()
        {
            DomainEvents.RegisterDomainEventHandler<EquippedVanityItemsEvent>(this);

            base.ViewDidAppear();
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler<EquippedVanityItemsEvent>(this);

            base.ViewWillDisappear();
        }
    }
}
