/*
 * Fills one row of the social challenge leaderboard. SetLeaderboardEntryData is the entry point:
 * it feeds the write-only Rank, Name and Score properties, highlights the row if it belongs to the
 * local player, and shows the promotion marker. Rank is one-based here. The first few places use
 * dedicated sprites and any lower place uses the numeric label. Scores are formatted as H2H
 * currency with settings built on each call.
 */
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.LongExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using static MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions.DecimalExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Leaderboards;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards {
  public class SocialChallengeLeaderboardsEntryView : View {
    [SerializeField] private UISprite _background;

    [SerializeField] [Header("Player Info")] private UILabel _playerRank;
    [SerializeField] private List<UIWidget> _topRanks;
    [SerializeField] private Transform _playerViewContainer;
    [SerializeField] private UITexture _titleBadge;
    [SerializeField] private UILabel _playerName;
    [SerializeField] private UILabel _playerScore;

    [SerializeField] [Header("Promotions")] private UISprite _promotionBorderSprite;
    [SerializeField] private UISprite _demotionBorderSprite;
    [SerializeField] private UISprite _staySprite;

    public override HardwareBackButtonSupport HardwareBackButtonResponse {
      get { return HardwareBackButtonSupport.Ignore; }
    }

    internal Transform PlayerViewContainer {
      get { return _playerViewContainer; }
    }

    /// <summary>
    /// Ranks up to the number of top-rank widgets show only their widget at index rank-1; higher
    /// ranks show only the label. With three widgets, rank 2 activates index 1 and hides the label,
    /// while rank 5 shows "5" and no widgets.
    /// </summary>
    long Rank {
      set {
        _playerRank.SafeSetActive(value > _topRanks.Count);
        _playerRank.text = value.ToString();
        for (var i = 0; i < _topRanks.Count; i++) {
          var topRank = _topRanks[i];
          topRank.SafeSetActive(i == value - 1);
        }
      }
    }

    string Name {
      set { _playerName.text = value; }
    }

    long Score {
      set { _playerScore.text = value.CurrencyFormatForLong(DefaultScoreCurrencyFormatSettings); }
    }

    CurrencyFormatSettings DefaultScoreCurrencyFormatSettings {
      // A new settings object is built on every read; the positional arguments go straight to the
      // CurrencyFormatSettings constructor.
      get {
        return new CurrencyFormatSettings(CurrencyFormatLength.Medium, CurrencySymbolType.H2HCurrency,
          true, 0, false, true, null);
      }
    }

    internal Texture TitleBadge {
      set {
        // A null texture is ignored, so the badge keeps whatever texture it had.
        if (value != null) {
          _titleBadge.SafeSetTexture(value);
        }
      }
    }

    internal void SetLeaderboardEntryData(LeaderboardEntry entry, SocialChallengeLeaderboardsPromotionType promotionType) {
      Rank = entry.Rank;
      Name = entry.Player.TruncatedDisplayName();
      Score = entry.Score;

      SetGlowBackgroundIfUser(entry.Player);
      SetPromotion(promotionType);
    }

    void SetGlowBackgroundIfUser(Player entryPlayer) {

      // The row is matched to the local player by user id; on a match the background sprite
      // switches to the highlighted panel, and otherwise the sprite is left as it is.
      var userId = Singleton<PlayerProfileService>.Instance.LocalPlayerProfile.Player.UserId;
      if (entryPlayer.UserId == userId) {
       _background.spriteName = "panel_list_sml_highlighted";
      }
    }

    void SetPromotion(SocialChallengeLeaderboardsPromotionType promotionType) {
      // Each of the three sprites is active only for its own type; a value other than these three
      // hides all of them.
      var promotion = promotionType == SocialChallengeLeaderboardsPromotionType.Promotion;
      var demotion = promotionType == SocialChallengeLeaderboardsPromotionType.Demotion;
      var stay = promotionType == SocialChallengeLeaderboardsPromotionType.Stay;

      _promotionBorderSprite.SafeSetActive(promotion);
      _demotionBorderSprite.SafeSetActive(demotion);
      _staySprite.SafeSetActive(stay);
    }
  }
}
