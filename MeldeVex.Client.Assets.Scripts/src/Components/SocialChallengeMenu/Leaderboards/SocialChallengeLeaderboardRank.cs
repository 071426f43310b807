/*
 * Holds one social challenge rank tier, built either from a parsed JSON dictionary or from a
 * MetaGameRank. Rank is zero-based; the display rank and the asset names add one to it.
 */
using System.Collections.Generic;
using MeldeVex.Common.Models.HeadToHead;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards {
  public class SocialChallengeLeaderboardRank {
    public int Rank { get; set; }
    public int Challenge { get; set; }
    public string Title { get; set; }

    public int DisplayRank {
      get { return Rank + 1; }
    }

    /// <summary>
    /// JSON numbers arrive as boxed long, so each value is unboxed as long before narrowing to int;
    /// a missing key throws KeyNotFoundException and any other boxed type throws
    /// InvalidCastException.
    /// </summary>
    public static SocialChallengeLeaderboardRank NewFromJson(Dictionary<string, object> json) {
      return new SocialChallengeLeaderboardRank {
        Rank = (int)(long)json["Rank"],
        Challenge = (int)(long)json["Challenge"],
        Title = (string)json["Title"]
      };
    }

    public static SocialChallengeLeaderboardRank NewFromMetaGameRank(MetaGameRank metaGameRank) {
      return new SocialChallengeLeaderboardRank {
        Rank = metaGameRank.Rank,
        Challenge = metaGameRank.Challenge,
        Title = metaGameRank.Title
      };
    }

    public string AssetPath {
      // For example, Rank 0 gives "social_title_1", and HighResAssetPath gives
      // "social_title_1_large".
      get { return "social_title_" + (Rank + 1); }
    }

    public string HighResAssetPath {
      get { return "social_title_" + (Rank + 1) + "_large"; }
    }
  }
}
