/*
 * Shows one frame category at a time for the unlocked or the locked frames section, and moves to
 * the next category each time the section's action button is pressed. SetFrames stores the
 * per-category data, and HandleFilterUpdate rebuilds the child frame views for the current index,
 * then reapplies the kept selection and expansion state. Tapping a frame either equips it through
 * the profile service (local player, unlocked section) or only selects it, and
 * FrameSelectionChangedEvent reports the change. Init must run first, because it creates the view
 * list that ClearContent and SelectFrame iterate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Tooltip;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using Error = TorneVik.Common.Error;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
  public class FramesSectionFilteredViewController : ProfileSectionContentViewControllerBase
  {
    /// <summary>
    /// Raised after a plain selection, or after an equip only once the service reports no error.
    /// </summary>
    public event EventHandler<VanityFrameArgs> FrameSelectionChangedEvent;

    public FramesSectionFilteredViewController()
    {
    }

    private List<VanityFrameViewController> FramesVCs { get; set; }
    private bool CurrentPlayerLocal { get; set; }
    /// <summary>
    /// Kept across rebuilds so HandleFilterUpdate can restore the highlight on the newly created
    /// views.
    /// </summary>
    private VanityFrame CurrentFrameSelected { get; set; }
    /// <summary>
    /// Set only for the local player's unlocked section, and drives the equipped marker separately
    /// from the selection.
    /// </summary>
    private VanityFrame CurrentEquippedFrame { get; set; }
    /// <summary>
    /// Unlocked categories, each mapping frames to a DateTime that frames are sorted by, largest
    /// first.
    /// </summary>
    private List<FrameCategoriesData<DateTime>> UnlockedFramesData { get; set; }
    /// <summary>
    /// Locked categories, each mapping frames to a float that frames are sorted by, largest first.
    /// </summary>
    private List<FrameCategoriesData<float>> LockedFramesData { get; set; }
    private int CurrentFilterIndex { get; set; }

    /// <summary>
    /// Only the list that matches SectionType is read, so the other list can stay unset.
    /// </summary>
    private int CategoriesCount
    {
      get
      {
        switch (SectionType)
        {
          case ProfileSectionType.UnlockedFrames:
            return UnlockedFramesData.Count;

          case ProfileSectionType.LockedFrames:
            return LockedFramesData.Count;

          default:
            return 0;
        }
      }
    }

    private int NextFilterIndex
    {
      // Wraps back to the first category: with 3 categories, index 2 goes to 0.
      get { return (CurrentFilterIndex + 1) % CategoriesCount; }
    }

    private string NoContentToShowText
    {
      get
      {
        switch (SectionType)
        {
          case ProfileSectionType.LockedFrames:
            return "You have unlocked every frame.";

          case ProfileSectionType.UnlockedFrames:
            return "You haven't unlocked any frames in this category.";

          default:
            return string.Empty;
        }
      }
    }

    public void Init(ProfileSectionType type, bool currentPlayerLocal)
    {
      Init();
      SectionType = type;

      var validType = SectionType.Equals(ProfileSectionType.LockedFrames) || SectionType.Equals(ProfileSectionType.UnlockedFrames);
      // The assert names only the two frame sections, the only ones CategoriesCount and
      // ActionButtonPressedHandler handle.
      WoFDebug.Assert(validType, "Type " + SectionType + " is not supported by FramesSectionFilteredViewController");
      CurrentPlayerLocal = currentPlayerLocal;

      Expanded = false;
      // Must exist before ClearContent or SelectFrame run, since both iterate it.
      FramesVCs = new List<VanityFrameViewController>();
      CurrentFilterIndex = 0;
    }

    public override void ClearContent()
    {
      // Handlers are detached before each child is removed, so removed views no longer call back
      // into this controller.
      foreach (var frame in FramesVCs)
      {
        frame.VanityFrameClicked -= VanityFramePressedHandler;
        frame.VanityFrameSeen -= VanityFrameSeenHandler;
        RemoveChild(frame);
      }

      FramesVCs.Clear();
      base.ClearContent();
    }

    public void SetFrames(List<FrameCategoriesData<DateTime>> framesData)
    {
      // Null or empty input is ignored, which leaves the previous data and the shown frames in
      // place.
      if (framesData.IsNullOrEmpty())
      {
        return;
      }

      UnlockedFramesData = framesData;
      HandleFilterUpdate(UnlockedFramesData);
    }

    public void SetFrames(List<FrameCategoriesData<float>> framesData)
    {
      if (framesData.IsNullOrEmpty())
      {
        return;
      }

      LockedFramesData = framesData;
      HandleFilterUpdate(LockedFramesData);
    }

    public void SelectFrame(VanityFrame newFrame, bool markAsEquipped = false)
    {
      // The equipped marker moves only for the local player's unlocked frames; anywhere else this
      // call only changes the highlight.
      if (markAsEquipped && CurrentPlayerLocal && SectionType == ProfileSectionType.UnlockedFrames)
      {
        CurrentEquippedFrame = newFrame;
      }

      foreach (var framesVc in FramesVCs)
      {
        // Frames are matched by Key, so a different object for the same frame still matches; a
        // null newFrame clears every highlight.
        var selected = newFrame != null && framesVc.Frame.Key == newFrame.Key;
        var currentlyEquipped = CurrentEquippedFrame != null && framesVc.Frame.Key == CurrentEquippedFrame.Key;
        framesVc.Select(selected, currentlyEquipped);
      }

      CurrentFrameSelected = newFrame;
    }

    protected override void ActionButtonPressedHandler(object sender, EventArgs args)
    {
      // The category is advanced before the rebuild, and the call then goes on to the base so its
      // ActionButtonPressed event still fires.
      CurrentFilterIndex = NextFilterIndex;

      switch (SectionType)
      {
        case ProfileSectionType.UnlockedFrames:
          HandleFilterUpdate(UnlockedFramesData);
          break;

        case ProfileSectionType.LockedFrames:
          HandleFilterUpdate(LockedFramesData);
          break;
      }

      base.ActionButtonPressedHandler(sender, args);
    }

    private void HandleFilterUpdate<T>(List<FrameCategoriesData<T>> framesData)
    {
      ClearContent();

      var framesDataForFilter = framesData[CurrentFilterIndex];
      var vanityFrames = framesDataForFilter.FramesDictionary;
      var categoryFramesCount = 0;

      var filtersView = GetView<FramesSectionFilteredView>();

      // An empty category shows the no-content text, and its label count stays 0.
      if (vanityFrames.IsNullOrEmpty())
      {
        filtersView.ShowNoContent(true, NoContentToShowText);
      }
      else
      {
        filtersView.ShowNoContent(false);
        // Largest value first, with ties ordered by FrameOrder ascending and null counted as 0:
        // A=3, B=5 (order null) and C=5 (order 2) come out as B, C, A.
        var sortedFrames = vanityFrames.OrderByDescending(kvp => kvp.Value)
                                       .ThenBy((kvp) => kvp.Key.FrameOrder ?? 0);
        foreach (var kvp in sortedFrames)
        {
          CreateFrameView(kvp.Key);
        }

        // Count() runs the deferred query a second time; the result equals the number of views
        // just created.
        categoryFramesCount = sortedFrames.Count();
        // CreateFrameView leaves each new view unselected, so the kept selection is applied again
        // here.
        SelectFrame(CurrentFrameSelected);
      }

      // A category named "Seasonal" with 4 frames shows "Seasonal (4)".
      filtersView.FilterLabel = string.Format("{0} ({1})", framesDataForFilter.Category, categoryFramesCount);
      filtersView.UpdateFoldoutState();
      // Applies the stored expansion state again and raises ContentResized, so the container lays
      // out the new child count.
      Expand(Expanded);
    }

    private void CreateFrameView(VanityFrame frame)
    {
      var view = GetView<FramesSectionFilteredView>();
      var frameVc = this.InstantiateChildUiViewController<VanityFrameViewController>();
      frameVc.Frame = frame;
      // The third flag is set only for the local player's frames that IsNewUnlocked reports.
      frameVc.ConfigureViewState(SectionType.Equals(ProfileSectionType.UnlockedFrames), SectionType.Equals(ProfileSectionType.LockedFrames), CurrentPlayerLocal && frame.IsNewUnlocked());
      frameVc.Select(false, false);
      frameVc.FrameScale = view.FrameScale;
      frameVc.VanityFrameClicked += VanityFramePressedHandler;
      frameVc.VanityFrameSeen += VanityFrameSeenHandler;
      FramesVCs.Add(frameVc);
      view.AddContent(frameVc);
    }

    private void VanityFramePressedHandler(object sender, VanityFrameArgs args)
    {
      // When the local player taps an unlocked frame, it is equipped. Otherwise the tap only
      // selects the frame, and shows a tooltip when the profile belongs to another player.
      if (CurrentPlayerLocal && SectionType.Equals(ProfileSectionType.UnlockedFrames))
      {
        EquipVanityFrame(args.Frame, error =>
        {
          if (error == null)
          {
            FrameSelectionChangedEvent.InvokeIfNotNull(this, args);
          }
        });
      }
      else
      {
        SelectFrame(args.Frame);

        if (!CurrentPlayerLocal)
        {
          ShowVanityFrameTooltip(args.Frame);
        }

        FrameSelectionChangedEvent.InvokeIfNotNull(this, args);
      }
    }

    private void VanityFrameSeenHandler(object sender, VanityFrameArgs args)
    {
      if (CurrentPlayerLocal)
      {
        // Frames are marked as old only for the local player.
        args.Frame.MarkAsOld();
      }
    }

    private void ShowVanityFrameTooltip(VanityFrame frame)
    {
      var frameVc = FramesVCs.Find(vc => vc.Frame.Key == frame.Key);
      WoFDebug.Assert(frameVc != null, "Frame VC not found");
      Singleton<TooltipHelper>.Instance.ShowTooltip(frame.Name, frame.Description, frameVc.ViewTransform);
    }

    private void EquipVanityFrame(VanityFrame frame, Action<Error> onComplete)
    {
      // Tapping the frame that is already selected returns at once: no request is sent and
      // onComplete is not called, so no change event follows.
      if (CurrentFrameSelected != null && CurrentFrameSelected.Key == frame.Key)
      {
        return;
      }

      Singleton<UIService>.Instance.ShowActivityIndicator("Equipping Frame");
      Singleton<PlayerProfileService>.Instance.EquipVanityItems(frame, error =>
      {
        // The indicator is hidden first, on both the success and the failure path.
        Singleton<UIService>.Instance.HideActivityIndicator();
        if (error != null)
        {
          WoFDebug.LogError(error.Message);
          Singleton<AlertService>.Instance.AlertGenericNetworkError(error);
        }
        else
        {
          // CurrentFrameSelected still holds the previous frame at this point, so analytics
          // receives the old frame and then the new one before SelectFrame updates it.
          Singleton<AnalyticsService>.Instance.TrackVanityFrameChanged(CurrentFrameSelected, frame, VanityFrameChangeContext.Profile);
          SelectFrame(frame, true);
        }

        // Runs after both success and failure; the error is null on success.
        onComplete.SafeCall(error);
      });
    }
  }
}
