/*
 * Displays one friend's avatar within a stack. InitFromPlayer records the user id, requests the
 * profile picture and, when the frame is valid, the vanity frame texture, then sets the VIP aura.
 * Both textures arrive in callbacks that may run after this object is gone, so each callback
 * checks for destruction before touching the renderer. TouchCollider lets the parent stack match a
 * tap to this element.
 */
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Effects;

using VanityFrame = MeldeVex.Client.Assets.Scripts.Models.Commodities.VanityFrame;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.PlayerPin
{
    public class FriendAvatar3DElement : MonoBehaviour
    {
        #region Inspector

        [SerializeField]
        private GameObject _avatar;

        [SerializeField]
        private GameObject _frame;
        
        [SerializeField]
        private GameObject _effectContainer;
        
        [SerializeField]
        private GameObject _vipAuraRoot;

        #endregion

        #region Public Properties

        public int UserId { get; private set; }
        private Collider PlayerCollider { get; set; }
        private GameObject Effect { get; set; }

        #endregion

        #region Public Methods

        public void InitFromPlayer(BasePlayer player)
        {
            // Set first so that the VIP check at the end uses the new player.
            UserId = player.UserId;

            // The coroutine runs on CoEx.Instance rather than on this component, so it can outlive
            // this object and its callback has to check for destruction.
            CoEx.Instance.StartCoroutine(ImageService.GetProfilePicture(player, tex =>
            {
                //If expanded the "this" might be destroyed before we've got the image
                if (this.IsInvalidOrDestroyed() || _avatar.IsObjectRendererOrMaterialNull()) return;
                _avatar.GetComponent<Renderer>().material.mainTexture = tex;
            }));

            // Without a valid frame no request is made, and any earlier frame texture stays in
            // place.
            if (player.VanityItems.IsFrameValid())
            {
                VanityAssetHelper.Instance.GetTexture(
                    player.VanityItems.ToVanityFrame(),
                    (asset, model) =>
                    {
                        if (this.IsInvalidOrDestroyed() || _frame.IsObjectRendererOrMaterialNull()) return;
                        _frame.GetComponent<Renderer>().material.mainTexture = asset;
                    });
            }
            
            UpdateVipStatusIcon();
        }

        public Collider TouchCollider
        {
            get
            {
                // Found lazily in this object or its children and then cached; a null result is
                // searched for again on the next read.
                if (PlayerCollider == null)
                {
                    PlayerCollider = transform.GetComponentInChildren<Collider>();
                }
                return PlayerCollider;
            }
        }

        public void UpdateVipStatusIcon()
        {
            // Uses the stored UserId, so it gives the right answer only after InitFromPlayer.
            _vipAuraRoot.SafeSetActive(PlayerProfileService.Instance.GetVipStatus(UserId));
        }

        #endregion
    }
}
