/*
 * Detail popup for one collectible. It shows a high-definition CollectibleButton and fills in the
 * item's name and description only when the item is revealed; otherwise the labels keep whatever
 * text they already hold. Both the close button and the hardware back button raise
 * BackButtonPressed, which the controller turns into a dismissal.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles {
    public class CollectibleDescriptionView : View {
        [SerializeField] private UIButton _closeButton;
        [SerializeField] private CollectibleButton _collectibleButton;

        [SerializeField] private UILabel _nameLabel;
        [SerializeField] private UILabel _descriptionLabel;

        [SerializeField] private AnimaticCollection _animaticCollection;

        internal event EventHandler BackButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse {
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override ISkippableIntroOutro IntroOutroAnimation {
            get { return _animaticCollection; }
        }

        internal void Init(Collectible collectible, bool revealed) {
            _closeButton.RegisterOnClickDelegate(OnBackButtonPressed);
            // Matches the panel depth the controller passes to AddViewControllerPanel.
            BasePanelDepth = 560;
            SetCollectible(collectible, revealed);
        }

        public override void OnBackButtonPressed() {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void SetCollectible(Collectible collectible, bool revealed) {
            // Uses the high-definition texture and takes its tint from revealed, with no reveal
            // animation.
            _collectibleButton.SetupFromCollectible(collectible, revealed, true);

            if (revealed) {
                _nameLabel.text = collectible.Name;
                _descriptionLabel.text = collectible.Description;
            }
        }
    }
}
