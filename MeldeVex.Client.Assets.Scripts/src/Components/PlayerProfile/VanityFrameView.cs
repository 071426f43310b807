/*
 * Displays one vanity frame as a clickable tile: a commodity texture, a progress label, and new,
 * selected and mark badges. InitFrame loads the frame's effect asynchronously, assigns the
 * commodity to the texture, marks the tile unlocked and decides whether it still counts as unseen.
 * Update raises FrameSeen once, on the first frame where the widget is visible and the tile is
 * unseen. Clicks reach FrameClicked through the button delegate registered in OnAwake. All display
 * state is pushed in through write-only properties, so the tile holds almost no state of its own.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Models.Commodities;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common;

    public class VanityFrameView : View
    {
        [SerializeField]
        private UIWidget _viewWidget;

        [SerializeField]
        private CommodityUITextureAsset _vanityFrameCommodityTexture;

        [SerializeField]
        private UILabel _progressLabel;

        [SerializeField]
        private UISprite _isNewSprite;

        [SerializeField]
        private UISprite _selectedSprite;

        [SerializeField]
        private UISprite _selectedMarkSprite;

        [SerializeField]
        private UIButton _button;

        [Header("For Artist Use Only")]
        [SerializeField]
        private Color _disabledColor;

        internal event EventHandler FrameClicked;

        internal event EventHandler FrameSeen;

        private PlayDefaultButtonSound ButtonSound { get; set; }

        /// <summary>
        /// Defaults to false, so Update can raise FrameSeen even before InitFrame runs if the
        /// widget is already visible; InitFrame sets it to true for frames that are not newly
        /// unlocked.
        /// </summary>
        private bool HasBeenSeen { get; set; }

        internal Transform FrameTransform
        {
            get
            {
                return _vanityFrameCommodityTexture.transform;
            }
        }

        private void Update()
        {
            if (_viewWidget != null && _viewWidget.isVisible)
            {
                // The flag is set before the event is raised, so FrameSeen fires at most once per
                // tile until InitFrame resets the flag.
                if (!HasBeenSeen)
                {
                    HasBeenSeen = true;
                    FrameSeen.InvokeIfNotNull(this);
                }
            }
        }

        internal void InitFrame(VanityFrame frame)
        {
            ButtonSound = GetComponent<PlayDefaultButtonSound>();
            // The effect arrives through a callback that may run after this view is destroyed, so
            // the callback checks validity before instantiating; the copy is placed under the
            // texture's transform so it moves and scales with the frame.
            VanityAssetHelper.Instance.GetVanityEffect(frame, (GameObject asset) =>
            {
                if (!this.IsInvalidOrDestroyed() && asset != null)
                {
                    GameObject assetInstance = UnityEngine.Object.Instantiate(asset);
                    assetInstance.InitTransform(_vanityFrameCommodityTexture.transform);
                }
            }, false);

            _vanityFrameCommodityTexture.Commodity = frame;
            // Every initialized frame starts out unlocked, which also clears the progress label;
            // callers that need a locked look must set IsUnlocked again afterwards.
            IsUnlocked = true;
            HasBeenSeen = !frame.IsNewUnlocked();
        }

        internal string ProgressLabel
        {
            set
            {
                _progressLabel.SafeSetTextOrDeactivate(value);
            }
        }

        internal bool IsUnlocked
        {
            set
            {
                // Locked frames are tinted with the artist-set disabled colour. Unlocking clears
                // the progress text; locking leaves whatever text is already there.
                _vanityFrameCommodityTexture.Color = value ? Color.white : _disabledColor;
                if (value)
                {
                    ProgressLabel = string.Empty;
                }
            }
        }

        internal bool Selected
        {
            set
            {
                _selectedSprite.gameObject.SetActive(value);
            }
        }

        internal bool SelectedMarkVisible
        {
            set
            {
                _selectedMarkSprite.gameObject.SetActive(value);
            }
        }

        internal bool IsNew
        {
            set
            {
                _isNewSprite.gameObject.SetActive(value);
            }
        }

        internal float LocalScale
        {
            set
            {
                // Scales evenly on all three axes, so a value of 1.2 gives (1.2, 1.2, 1.2).
                transform.localScale = new Vector3(value, value, value);
            }
        }

        protected override void OnAwake()
        {
            BaseDepth = 41;

            // The click delegate is registered once, on awake, and is never removed here.
            _button.RegisterOnClickDelegate(OnFrameClicked);
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        /// <summary>
        /// Only forwards the click; the controller decides what a click means.
        /// </summary>
        private void OnFrameClicked()
        {
            FrameClicked.InvokeIfNotNull(this);
        }
    }
}
