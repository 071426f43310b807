/*
 * Fills the friends profile section with up to twelve friends, ordered by the most recent
 * LastInteracted. Each friend gets a child FriendViewController that is added to the view's
 * foldout, and the action button is shown only when friends were left out.
 */
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Social;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
  public class FriendsSectionContentViewController : ProfileSectionContentViewControllerBase
  {
    private const int MaxFriendsDisplayed = 12;

    public FriendsSectionContentViewController()
    {
    }

    private List<FriendViewController> FriendsVCs { get; set; }

    public override void Init()
    {
      FriendsVCs = new List<FriendViewController>();
    }

    public override void ClearContent()
    {
      foreach (var friend in FriendsVCs)
      {
        RemoveChild(friend);
      }

      FriendsVCs.Clear();
      base.ClearContent();
    }

    public void SetFriends(List<SocialFriend> friendsList)
    {
      var friendsSectionView = GetView<FriendsSectionContentView>();

      // A null or empty list only shows the message, leaving existing entries and the button flag
      // unchanged.
      if (friendsList.IsNullOrEmpty())
      {
        friendsSectionView.ShowNoFriendsMessage(true);
        return;
      }

      friendsSectionView.ShowNoFriendsMessage(false);
      // With 20 friends, 12 are shown and the button is flagged; with 12 or fewer it stays hidden.
      friendsSectionView.ShouldDisplayActionButton = friendsList.Count > MaxFriendsDisplayed;

      var displayList = friendsList.OrderByDescending(friend => friend.LastInteracted).Take(MaxFriendsDisplayed);

      foreach (var friend in displayList)
      {
        CreateFriend(friend.BasePlayer);
      }

      friendsSectionView.UpdateFoldoutState();
      friendsSectionView.AdjustButtonPosition();

      // Repositioning waits until the end of the frame, so it runs after the newly added children
      // have been set up.
      CoEx.CallbackAtEndOfFrame(this, friendsSectionView.Reposition);
    }

    private void CreateFriend(MeldeVex.Common.Models.Game.BasePlayer player)
    {
      var view = GetView<FriendsSectionContentView>();
      var entryVc = this.InstantiateChildUiViewController<FriendViewController>();
      entryVc.Init(player);
      FriendsVCs.Add(entryVc);
      view.AddContent(entryVc);
    }
  }
}
