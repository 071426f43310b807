/*
 * The friends profile section view adds a label for the empty case and ignores the hardware back
 * button, leaving content and the action button to the base view.
 */
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
  public class FriendsSectionContentView : ProfileSectionContentViewBase
  {
    [UnityEngine.SerializeField]
    private UILabel _noFriendsLabel;

    public FriendsSectionContentView()
    {
    }

    public override View.HardwareBackButtonSupport HardwareBackButtonResponse
    {
      get { return View.HardwareBackButtonSupport.Ignore; }
    }

    /// <summary>
    /// Called by the controller with true for a null or empty friend list.
    /// </summary>
    internal void ShowNoFriendsMessage(bool isActive)
    {
      _noFriendsLabel.SafeSetActive(isActive);
    }
  }
}
