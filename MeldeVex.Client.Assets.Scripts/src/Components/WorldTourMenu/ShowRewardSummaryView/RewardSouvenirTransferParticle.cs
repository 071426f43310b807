/*
 * Loads a collectible's picture into the reward particle and reports when the graphic is ready.
 * SetupGraphic requests a high-definition texture and, when CanStartWithThumbnailImage is set, a
 * thumbnail as well. The high-definition image overrides the thumbnail whichever order they arrive
 * in. onComplete runs at most once. It runs when the high-definition texture arrives, or earlier
 * when WaitForHighDef is off. Rewards that are not collectibles complete at once.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public class RewardSouvenirTransferParticle : BaseGiftBoxRewardTransferParticle
    {
        private const string MaskPropertyName = "_AlphaTex";

        [SerializeField]
        private UITexture _mainTexture;

        [SerializeField]
        private UITexture _maskTexture;

        /// <summary>
        /// Defaults to true, so completion waits for the high-definition texture unless a caller
        /// turns this off.
        /// </summary>
        private bool _waitForHighDef = true;

        public bool CanStartWithThumbnailImage { get; set; }

        public bool WaitForHighDef
        {
            get { return _waitForHighDef; }
            set { _waitForHighDef = value; }
        }

        private bool HasHighDefTexture { get; set; }

        private Texture Texture
        {
            set
            {
                // Texture writes are skipped once this component is invalid or destroyed, since
                // the loads below can call back later.
                if (!this.IsInvalidOrDestroyed())
                {
                    _mainTexture.mainTexture = value;
                    // The mask material's alpha texture gets the same image, so the mask shape
                    // follows the picture.
                    _maskTexture.material.SetTexture(MaskPropertyName, value);
                }
            }
        }

        protected override void SetupGraphic(Reward reward, Action onComplete)
        {
            var collectible = reward.Commodity as Collectible;
            if (collectible != null)
            {
                HasHighDefTexture = false;
                // A one-element array serves as a flag shared by the lambdas below. For example,
                // if the thumbnail completes first with WaitForHighDef off and the high-definition
                // load finishes later, the second call to safeCallback is ignored.
                var hasDoneCallback = new bool[1];
                Action safeCallback = () =>
                {
                    if (!hasDoneCallback[0])
                    {
                        hasDoneCallback[0] = true;
                        onComplete();
                    }
                };

                Singleton<LocationAssetHelper>.Instance.GetCollectibleTextureHighDef(collectible, asset =>
                {
                    HasHighDefTexture = true;
                    Texture = asset;
                    safeCallback();
                });

                // HasHighDefTexture is rechecked here because the high-definition callback may
                // already have run during the request above; then no thumbnail is fetched.
                if (CanStartWithThumbnailImage && !HasHighDefTexture)
                {
                    Singleton<LocationAssetHelper>.Instance.GetCollectibleTexture(collectible, asset =>
                    {
                        // A thumbnail that arrives after the high-definition texture must not
                        // overwrite it.
                        if (!HasHighDefTexture)
                        {
                            Texture = asset;
                        }

                        if (!WaitForHighDef)
                        {
                            safeCallback();
                        }
                    });
                }
                else if (!WaitForHighDef)
                {
                    // With no thumbnail requested and no waiting, completion happens right away,
                    // before any texture has arrived.
                    safeCallback();
                }
            }
            else
            {
                onComplete.SafeCall();
            }
        }
    }
}
