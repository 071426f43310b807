/*
 * Fills one rank row from the Rank assigned before the row appears. It sets the title, highlights
 * the row when it is the local player's cached rank, and loads the league icon asynchronously. The
 * parent screen supplies the grid so the row can stretch to its width.
 */
using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RanksScreen
{
    public class SocialChallengeRankEntryViewController : ViewController
    {
        public SocialChallengeLeaderboardRank Rank { get; set; }

        /// <summary>
        /// Write-only. The stretch is deferred with ExecuteWhenLoaded because the controller may be
        /// handed the grid before its view exists.
        /// </summary>
        internal UIGrid Grid
        {
            set
            {
                ExecuteWhenLoaded(() =>
                {
                    var view = GetView<SocialChallengeRankEntryView>();
                    view.StretchGridCellToWidth(value.transform);
                });

            }
        }

        /// <summary>
        /// Rank must be set before the row appears, since each step here reads it.
        /// </summary>
        protected override void ViewWillAppear()
        {
            var view = GetView<SocialChallengeRankEntryView>();

            view.SetRankName(Rank.Title);
            HighlightRank();
            SetLeagueIcon(Rank);
        }

        private void SetLeagueIcon(SocialChallengeLeaderboardRank rank)
        {
            Singleton<VanityAssetHelper>.Instance.GetRankTexture(rank, (texture) =>
            {
                // The texture arrives asynchronously, and the row may have been destroyed in the
                // meantime. In that case the texture is dropped.
                if (GameObjectExtensions.IsInvalidOrDestroyed(this)) return;
                var view = GetView<SocialChallengeRankEntryView>();
                if (view != null)
                {
                    view.SetLeagueIconTexture(texture);
                }
            });
        }

        private void HighlightRank()
        {
            SocialChallengeLeaderboardRank playerRank = Singleton<SocialChallengeLeaderboardsService>.Instance.GetCachedLocalPlayerRank();
            // The row is highlighted when its numeric Rank matches the cached local player's rank.
            if (playerRank.Rank == Rank.Rank)
            {
                var view = GetView<SocialChallengeRankEntryView>();
                view.HighlightBackground();
            }
        }
    }
}
