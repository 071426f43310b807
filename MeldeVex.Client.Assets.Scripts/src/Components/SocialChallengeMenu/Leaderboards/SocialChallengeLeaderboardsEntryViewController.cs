/*
 * Runs one row of the social challenge leaderboard. On load it embeds a child PlayerViewController
 * in the row view's player container and fills the row with Entry and Promotion, so both must be
 * set before the view loads. On appear it initialises that player from Entry.Player with the
 * leaderboard open context and then loads a rank badge. ProfileVanityFrame,
 * PlayerProfileButtonEnabled and ParentDidChange all go through PlayerVC, so they can only be used
 * once ViewDidLoad has created it.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards {
  using MeldeVex.Common.Models.Game;
  using MeldeVex.Common.Models.Leaderboards;
  using MeldeVex.Client.Assets.Scripts.Components.Analytics;
  using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
  using MeldeVex.Client.Assets.Scripts.Models.Commodities;
  using MeldeVex.Client.Assets.Scripts.Services.Social;
  using MeldeVex.Client.Assets.Scripts.ViewManagement;
  using TorneVik.Common;
  using UnityEngine;
  using MeldeVex.Client.Assets.Scripts.Extensions;

  /// <summary>
  /// Social Challenge leaderboard entry view controller.
  /// </summary>
  public class SocialChallengeLeaderboardsEntryViewController : ViewController {

    internal LeaderboardEntry Entry { get; set; }

    internal SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType BoardType { get; set; }

    private PlayerViewController PlayerVC { get; set; }

    /// <summary>
    /// Write-only pass-through to the embedded player; setting it before ViewDidLoad would hit a
    /// null PlayerVC.
    /// </summary>
    internal VanityFrame ProfileVanityFrame {
      set {
        PlayerVC.EquippedVanityFrame = value;
      }
    }

    internal bool PlayerProfileButtonEnabled {
      set {
        PlayerVC.EnablePlayerPress = value;
      }
    }

    internal SocialChallengeLeaderboardsPromotionType Promotion { get; set; }

    protected override void ViewDidLoad() {
      ResizeChildren = true;
      var leaderboardsEntryView = GetView<SocialChallengeLeaderboardsEntryView>();
      // The child controller is created inside the row's own container view, so it is laid out and
      // torn down with this row.
      PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(leaderboardsEntryView.PlayerViewContainer);
      PlayerVC.AllowChat = true;
      leaderboardsEntryView.SetLeaderboardEntryData(Entry, Promotion);
    }

    protected override void ViewDidAppear() {
      PlayerVC.Init(Entry.Player, true, null, false, AnalyticModels.PlayerProfileInfo.OpenContext.Leaderboard);
      SetTitleBadge();
    }

    /// <summary>
    /// Re-applies the embedded player's avatar material; like the setters above, it needs PlayerVC
    /// to exist.
    /// </summary>
    internal void ParentDidChange() {
      PlayerVC.UpdatePlayerAvatarMaterial();
    }
   
    private void SetTitleBadge() {
      var socialChallengeBoardsView = GetView<SocialChallengeLeaderboardsEntryView>();
      if (socialChallengeBoardsView != null) {
        // The rank comes from the social challenge service for this entry's player, not from the
        // entry itself.
        SocialChallengeLeaderboardRank rank = SocialChallengeLeaderboardsService.Instance.GetRank(Entry.Player);
        VanityAssetHelper.Instance.GetRankTexture(rank, texture => {
          // The texture arrives in a callback that may run after this row is gone, so the result
          // is dropped rather than written into a dead view.
          if (this.IsInvalidOrDestroyed()) {
            return;
          }

          socialChallengeBoardsView.TitleBadge = texture;

        });
      }
    }
  }
}
