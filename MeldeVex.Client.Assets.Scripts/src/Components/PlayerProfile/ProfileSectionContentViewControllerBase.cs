/*
 * Shared controller logic for the profile sections: it tracks the section type and expanded state,
 * and builds the container header configuration from them. The view's action button is subscribed
 * in ViewDidAppear and unsubscribed in ViewWillDisappear, so presses are handled only while the
 * view is shown. Expand pushes the state to the view and raises ContentResized, so the containing
 * list can lay out again.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using static MeldeVex.Client.Assets.Scripts.Controls.Menu.ExpandableContainerView;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
  public abstract class ProfileSectionContentViewControllerBase : ViewController, IExpandableContent
  {
    protected ProfileSectionContentViewControllerBase()
    {
    }

    public event EventHandler ActionButtonPressed;
    public event EventHandler ContentResized;
    public event EventHandler ContainerConfigChanged;

    public ProfileSectionType SectionType { get; set; }
    protected bool Expanded { get; set; }

    /// <summary>
    /// A new config is built on each get, so it reflects the current section type and child count.
    /// </summary>
    public ExpandableContainerConfig ContainerConfig
    {
      get
      {
        return new ExpandableContainerConfig
        {
          HeaderTitleText = GetProfileSectionDisplayName(),
          HeaderTitlePositionCentered = SectionType == ProfileSectionType.LockedFrames || SectionType == ProfileSectionType.UnlockedFrames,
          HeaderButtonState = ButtonState.Hidden,
          ToggleButtonState = AllowExpanding ? ButtonState.Available : ButtonState.Hidden
        };
      }
    }

    /// <summary>
    /// Expanded is stored before the view is updated, so later rebuilds can restore the same state.
    /// </summary>
    public void Expand(bool expand)
    {
      var view = GetView<ProfileSectionContentViewBase>();
      Expanded = expand;
      view.SetExpanded(Expanded);
      ContentResized.InvokeIfNotNull(this);
    }

    /// <summary>
    /// Does nothing; ContainerConfig always keeps the header button hidden.
    /// </summary>
    public void ContainerHeaderButtonPressed()
    {
    }

    private bool AllowExpanding
    {
      get
      {
        var view = GetView<ProfileSectionContentViewBase>();
        return view.ChildCount > view.MaxItemsVisible;
      }
    }

    public virtual void Init()
    {
    }

    protected override void ViewDidLoad()
    {
      var view = GetView<ProfileSectionContentViewBase>();
      view.Init();
    }

    protected override void ViewDidAppear()
    {
      var view = GetView<ProfileSectionContentViewBase>();
      view.ActionButtonPressed += ActionButtonPressedHandler;
    }

    protected override void ViewWillDisappear()
    {
      var view = GetView<ProfileSectionContentViewBase>();
      view.ActionButtonPressed -= ActionButtonPressedHandler;
    }

    protected virtual string GetProfileSectionDisplayName()
    {
      switch (SectionType)
      {
        case ProfileSectionType.Stats:
          return "Stats";
        case ProfileSectionType.RecentFrames:
          return "Recent Frames";
        case ProfileSectionType.Friends:
          return "Friends";
        case ProfileSectionType.UnlockedFrames:
          return "UNLOCKED";
        case ProfileSectionType.LockedFrames:
          return "LOCKED";
        // Unlisted types log an error and fall back to the enum name.
        default:
          WoFDebug.LogError("Name for profile section is not specified");
          return SectionType.ToString();
      }
    }

    /// <summary>
    /// Overrides should call this base method so that ActionButtonPressed still reaches listeners.
    /// </summary>
    protected virtual void ActionButtonPressedHandler(object sender, EventArgs args)
    {
      ActionButtonPressed.InvokeIfNotNull(this);
    }

    public virtual void ClearContent()
    {
      var view = GetView<ProfileSectionContentViewBase>();
      // Skips the view once it is destroyed, which keeps ClearContent usable during teardown.
      if (!view.IsInvalidOrDestroyed())
      {
        view.ClearContent();
      }
    }
  }
}
