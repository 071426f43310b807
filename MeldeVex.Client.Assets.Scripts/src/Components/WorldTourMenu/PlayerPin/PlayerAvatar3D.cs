/*
 * Shows the player's avatar with profile picture, vanity frame, vanity effect, VIP aura, an
 * optional level label and a badge for newly unlocked frames. InitFromPlayer stores the player,
 * and the update methods read that stored player, so it must run before them. Textures and the
 * effect load asynchronously and are applied in callbacks that first check whether this object
 * still exists. A custom avatar key in the vanity items replaces the profile picture with an image
 * loaded from a URL.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Profiles;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin
{
    public class PlayerAvatar3D : MonoBehaviour
    {
        #region Inspector

        [SerializeField]
        private GameObject _avatar;

        [SerializeField]
        private GameObject _frame;
        
        [SerializeField]
        private GameObject _effectContainer;

        [SerializeField]
        private TextMesh _levelLabel;

        [SerializeField]
        private GameObject _vanityFramesBadgeContainer;

        [SerializeField]
        private TextMesh _vanityFramesBadgeCount;

        [SerializeField]
        private GameObject _vipAuraRoot;

        #endregion

        #region Public Properties

        public int UserId { get; private set; }
        public int LocationIndex { get; set; }
        public int NodeIndex { get; set; }
        public bool IsNew { get; set; }

        private Collider PlayerCollider { get; set; }
        private GameObject Effect { get; set; }
        private BasePlayer Player { get; set; }

        #endregion

        #region Public Methods

        public void InitFromPlayer(BasePlayer player, int? level = null)
        {
            // Stored before the updates below because each of them reads Player.
            Player = player;
            UserId = player.UserId;

            UpdateAvatarTexture();
            UpdateVanityItems();
            UpdateVipStatusIcon();

            // LevelLabel's only exist in sub-tours (friends)
            if (_levelLabel != null)
                _levelLabel.SafeSetText("LEVEL " + (level.HasValue ? level.Value : player.Level));
        }

        public Collider TouchCollider
        {
            get
            {
                if (PlayerCollider == null)
                {
                    PlayerCollider = transform.GetComponentInChildren<Collider>();
                }
                return PlayerCollider;
            }
        }

        public void UpdateVanityItems()
        {
            // Null vanity items leave the frame, effect and avatar as they are.
            if (Player.VanityItems != null)
            {
                UpdateVanityItems(Player.VanityItems);
            }
        }

        public void UpdateVanityItems(VanityItems vanityItems)
        {
            VanityFrame vanityFrame = vanityItems.ToVanityFrame();

            if (vanityFrame != null)
            {
                UpdateVanityFrame(vanityFrame);

                //Delete old Effect to prevent clipping
                if (Effect != null)
                    Destroy(Effect);

                VanityAssetHelper.Instance.GetVanityEffect(
                    vanityFrame,
                    (GameObject effect) =>
                    {
                        // The effect asset is cloned and parented under the container only if this
                        // object, the asset and the container all still exist.
                        if (!this.IsInvalidOrDestroyed() && effect != null && _effectContainer != null)
                        {
                            Effect = Instantiate(effect);
                            Effect.InitTransform(_effectContainer.transform);
                        }
                    }, true);
            }
            
            // An empty key, or one equal to the literal FacebookAvatarKey, keeps the profile
            // picture requested by InitFromPlayer.
            if (!string.IsNullOrEmpty(vanityItems.AvatarKey) && vanityItems.AvatarKey != "FacebookAvatarKey")
            {
                // Both this request and the profile picture request end in SetAvatarTexture, so
                // the picture shown is whichever download finishes last.
                UpdateAvatarTexture(vanityItems.AvatarKey);
            }
        }

        public void UpdateVanityFrame(VanityFrame vanityFrame)
        {
            VanityAssetHelper.Instance.GetTexture(
                vanityFrame,
                (asset, model) => SetVanityFrameTexture(asset));
        }

        private void SetVanityFrameTexture(Texture texture)
        {
            // A null texture is ignored, which leaves the current frame texture in place.
            if (this.IsInvalidOrDestroyed()
                || texture == null
                || _frame.IsObjectRendererOrMaterialNull()) return;

            _frame.GetComponent<Renderer>().material.mainTexture = texture;
        }

        public int NewUnlockedVanityFramesCount
        {
            set
            {
                // A value of zero or less hides the badge, but the count text is written either
                // way.
                _vanityFramesBadgeContainer.SafeSetActive(value > 0);
                _vanityFramesBadgeCount.SafeSetText(value.ToString());
            }
        }

        #endregion

        #region Private Methods

        private void UpdateAvatarTexture()
        {
            CoEx.Instance.StartCoroutine(ImageService.GetProfilePicture(Player, SetAvatarTexture));
        }

        private void UpdateAvatarTexture(string defaultAvatarKey)
        {
            // The URL is built from the avatar key together with the stored player.
            var url = PlayerProfileService.Instance.GetPlayerPictureUrl(defaultAvatarKey, Player);
            CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(url, SetAvatarTexture));
        }

        public void UpdateAvatarTexture(Texture2D texture)
        {
            // A null texture is replaced by the default fake profile picture before it is applied.
            if (texture == null)
                texture = ImageService.GetFakeProfilePic(FakeAvatarType.Default);

            SetAvatarTexture(texture);
        }

        private void SetAvatarTexture(Texture2D texture)
        {
            // Skipped if this object is destroyed or the avatar has no renderer or material, since
            // downloads can finish after teardown.
            if (this.IsInvalidOrDestroyed() || _avatar.IsObjectRendererOrMaterialNull()) return;
            
            _avatar.GetComponent<Renderer>().material.mainTexture = texture;
        }



        public void UpdateVipStatusIcon()
        {
            // Reads Player, so InitFromPlayer must have run first.
            _vipAuraRoot.SafeSetActive(PlayerProfileService.Instance.GetVipStatus(Player.UserId));
        }
        #endregion
    }
}
