/*
 * Shows one friend who overtook the player: truncated name, a "Rank N" label, their vanity frame
 * when they have vanity items, and a profile picture loaded asynchronously. The picture request
 * runs as a coroutine on this cell, started at the end of the frame, and its callback assigns the
 * texture to the avatar.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsFriendCell : MonoBehaviour
    {
        [SerializeField] private UILabel _playerName;
        [SerializeField] private UITexture _playerAvatar;
        [SerializeField] private WorldTourMenu.Collectibles.CommodityUITextureAsset _vanityFrame;
        [SerializeField] private UILabel _playerRank;

        internal void SetFriend(LeaderboardEntry entry)
        {
            _playerName.text = entry.Player.TruncatedDisplayName();
            _playerRank.text = $"Rank {entry.Rank}";

            // When VanityItems is null the frame is left as it was, so it keeps whatever it showed
            // before.
            if (entry.Player.VanityItems != null)
            {
                _vanityFrame.Commodity = entry.Player.VanityItems.ToVanityFrame();
            }

            // The coroutine is started by this cell, so it runs on this MonoBehaviour.
            GameManager.Instance.DeferToEndOfFrame(
                () => StartCoroutine(ImageService.GetProfilePicture(entry.Player,
                            texture => { _playerAvatar.mainTexture = texture; })));
        }
    }
}
