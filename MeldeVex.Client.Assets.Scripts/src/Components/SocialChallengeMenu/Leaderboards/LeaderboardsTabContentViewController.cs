/*
 * Base controller for one leaderboards tab's content. It stores the tab's category, offers empty
 * virtual show and hide hooks for subclasses, and exposes the controller's visibility through
 * ITabContents.
 */
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards {
  public class LeaderboardsTabContentViewController : ViewController, ITabContents {
    internal LeaderboardsConstants.LeaderboardsTabCategory TabCategory { get; set; }

    public virtual void TabContentsWillShow() {
    }

    public virtual void TabContentsDidHide() {
    }

    #region ITabContents implementation

    /// <summary>
    /// Explicit interface member that simply passes on the controller's own IsViewVisible.
    /// </summary>
    bool ITabContents.IsViewVisible {
      get { return IsViewVisible; }
    }

    #endregion
  }
}
