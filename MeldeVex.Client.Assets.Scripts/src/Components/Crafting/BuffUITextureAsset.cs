/*
 * Shows a buff's icon on the UITexture on the same GameObject. Setting Buff starts an asynchronous
 * icon load. When the load returns, the texture is applied only if this component is still valid
 * and the asset exists.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Buffs;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
    /// <summary>
    /// RequireComponent makes Unity add a UITexture, which Awake then caches.
    /// </summary>
    [RequireComponent(typeof(UITexture))]
    public class BuffUITextureAsset : MonoBehaviour
    {
        #region Variables
        private UITexture _uiTexture;
        #endregion

        #region Properties
        public UITexture UITexture { get { return _uiTexture; } }

        public BuffCommodity Buff
        {
            set 
            {
                // Before Awake has run, _uiTexture is null and the assignment is silently dropped.
                if(UITexture != null)
                {
                    LoadAsset(value);
                }
            }
        }
        #endregion

        #region MonoBehaviour API
        private void Awake()
        {
            _uiTexture = GetComponent<UITexture>();
        }
        #endregion

        #region Load Asset
        private void LoadAsset(BuffCommodity buff)
        {
            // A null buff leaves the current texture as it is.
            if(buff != null)
            {
                BuffAssetHelper.GetBuffIcon(buff, OnAssetLoaded);
            }
        }
        private void OnAssetLoaded(Texture asset)
        {
            // The load finishes later, possibly after this object is destroyed. A null asset keeps
            // the previous texture.
            if(!this.IsInvalidOrDestroyed() && UITexture != null && asset != null)
            {
                UITexture.mainTexture = asset;
            }
        }
        #endregion

    }
}
