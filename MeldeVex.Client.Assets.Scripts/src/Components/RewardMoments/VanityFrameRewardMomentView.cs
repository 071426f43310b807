/*
 * View for a granted vanity frame, showing the frame, the player's avatar and the frame's name,
 * with continue and equip buttons. Clicks are registered once in OnAwake and turned into the
 * DismissButtonPressed and EquipButtonPressed events. The hardware back button is answered and
 * treated like continue, and intro and outro run through the serialized animatic collection.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class VanityFrameRewardMomentView : View
    {
        [SerializeField]
        MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.CommodityUITextureAsset _vanityTexture;
        [SerializeField]
        UITexture _avatarTexture;
        [SerializeField]
        UILabel _vanityNameLabel;
        [SerializeField]
        UIButton _continueButton;
        [SerializeField]
        UIButton _equipButton;

        [SerializeField]
        MeldeVex.Client.Assets.Scripts.Utilities.Animatics.AnimaticCollection _animaticCollection;

        internal event System.EventHandler DismissButtonPressed;
        internal event System.EventHandler EquipButtonPressed;

        internal Models.Commodities.VanityFrame Frame
        {
            set
            {
                _vanityTexture.Commodity = value;
                // The label appends " Frame" to the name, so a frame named Gold reads "Gold
                // Frame".
                _vanityNameLabel.text = string.Format("{0} Frame", value.Name);
            }
        }
        internal Texture AvatarTexture { set { _avatarTexture.mainTexture = value; } }
        internal bool ContinueButtonActive
        {
            set
            {
                // Shows or hides only the continue button; the equip button is left as it is.
                _continueButton.SafeSetActive(value);
            }
        }
        protected override void OnAwake()
        {
            // Registering here rather than on appear attaches each click handler a single time.
            _continueButton.RegisterOnClickDelegate(OnDismissButtonPressed);
            _equipButton.RegisterOnClickDelegate(OnEquipButtonPressed);
        }

        void OnEquipButtonPressed()
        {
            EquipButtonPressed.InvokeIfNotNull(this);
        }

        void OnDismissButtonPressed()
        {
            DismissButtonPressed.InvokeIfNotNull(this);
        }

        public override void OnBackButtonPressed()
        {
            // A back press takes the same path as continue, so listeners only see
            // DismissButtonPressed.
            OnDismissButtonPressed();
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override Effects.ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return _animaticCollection;
            }
        }
    }
}
