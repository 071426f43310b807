/*
 * Shows a leave-show confirmation popup in one of two layouts: a general one, or a gift one with a
 * win streak and gift box icons. Init picks the layout by activating exactly one root and fills
 * only that layout's labels, icons and buttons. The accept and cancel buttons play sounds and
 * raise AcceptButtonPressed or CancelButtonPressed for the controller, while the hardware back
 * button raises CancelButtonPressed with no sound. The buttons can raise nothing until Init has
 * run, because their click delegates are registered there.
 */
using System;
using System.Globalization;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.GiftBox;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Giveup
{
    public class GiveUpPopupView : View
    {
        internal event EventHandler CancelButtonPressed;
        internal event EventHandler AcceptButtonPressed;

        /// <summary>
        /// Returned as IntroOutroAnimation, so it drives the popup's skippable intro and outro.
        /// </summary>
        [SerializeField] private AnimaticCollection _animaticCollection;

        [Header("General")]
        [SerializeField] private GameObject _generalRoot;			// General Root Game Object
        [SerializeField] private UILabel _generalTitleLabel;		// General Title Label
        [SerializeField] private UILabel _generalDialog;			// General Dialog Text Label
        [SerializeField] private UIButton _generalAcceptButton;		// General Accept Button
        [SerializeField] private UIButton _generalCancelButton;		// General Cancel Button

        [Header("Vanna's Gift")]
        [SerializeField] private GameObject _giftRoot;						// Gift Root Game Object
        [SerializeField] private UILabel _giftTitleLabel;					// Gift Title Label
        [SerializeField] private UILabel _giftDialog;						// Gift Dialog Text Label
        [SerializeField] private UILabel _giftWinStreakLabel;				// Gift Win Streak Text Label
        [SerializeField] private UILabel _giftWinStreakDescriptionLabel;	// Gift Win Streak Description Text Label
        [SerializeField] private UITexture _giftBoxTexture;						// Gift Box Texture
        [SerializeField] private UITexture _streakLostGiftBoxTexture; // Win streak lost gift box texture
        [SerializeField] private UIButton _giftAcceptButton;				// Gift Accept Button
        [SerializeField] private UIButton _giftCancelButton;				// Gift Cancel Button

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Respond; }
        }

        internal void Init(bool isVannasGift, string title, string dialog, int? currentWinStreak = null, string giftBoxCommodityKey = null, string firstStreakCommodityBoxKey = null)
        {
            // Exactly one root is active, and the rest of Init leaves the other layout's fields
            // untouched.
            _giftRoot.SetActive(isVannasGift);
            _generalRoot.SetActive(!isVannasGift);

            if (isVannasGift)
            {
                _giftTitleLabel.text = title;
                _giftDialog.text = dialog;

                // A null key skips loading and leaves the texture unchanged.
                if (giftBoxCommodityKey != null)
                {
                    GiftBoxAssetHelper.GetIcon(giftBoxCommodityKey, asset =>
                    {
                        // The icon arrives through a callback, so the view or texture may be gone
                        // by then; this check drops the icon in that case.
                        if (this.IsInvalidOrDestroyed() || _giftBoxTexture == null) { return; }
                        _giftBoxTexture.mainTexture = asset;
                    });
                }

                if (firstStreakCommodityBoxKey != null)
                {
                    GiftBoxAssetHelper.GetIcon(firstStreakCommodityBoxKey, asset =>
                    {
                        if (this.IsInvalidOrDestroyed() || _streakLostGiftBoxTexture == null) { return; }
                        _streakLostGiftBoxTexture.mainTexture = asset;
                    });
                }

                _giftAcceptButton.RegisterOnClickDelegateIfButtonNotNull(OnAcceptButtonPressed);
                _giftCancelButton.RegisterOnClickDelegateIfButtonNotNull(OnCancelButtonPressed);

                // A null streak reads as 0, so the label shows "0" and the description is
                // requested for level 0; the invariant culture keeps the number's text independent
                // of the device locale.
                _giftWinStreakLabel.text = currentWinStreak.GetValueOrDefault().ToString(CultureInfo.InvariantCulture);
                _giftWinStreakDescriptionLabel.text = GameSettings.WinStreak.WinStreakDescription(currentWinStreak.GetValueOrDefault());
            }
            else
            {
                _generalTitleLabel.text = title;
                _generalDialog.text = dialog;

                _generalAcceptButton.RegisterOnClickDelegateIfButtonNotNull(OnAcceptButtonPressed);
                _generalCancelButton.RegisterOnClickDelegateIfButtonNotNull(OnCancelButtonPressed);
            }
        }

		public override ISkippableIntroOutro IntroOutroAnimation { get { return _animaticCollection; } }

        private void OnCancelButtonPressed()
        {
            // Cancel leaves other sounds playing and only adds the back click before raising the
            // event.
            Singleton<AudioManager>.Instance.ResumeAudioListener();
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.ButtonBack);
            CancelButtonPressed.InvokeIfNotNull(this);
        }

        private void OnAcceptButtonPressed()
        {
            // All sounds are stopped before the click so the click itself is not cut off; the
            // accept event is raised only after the 0.5-second input block ends, so taps during
            // that window do not reach the popup.
            Singleton<AudioManager>.Instance.StopAllSounds();
            Singleton<AudioManager>.Instance.ResumeAudioListener();
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.ButtonClick);
            UIService.BlockInputForSecondsAndCallback(0.5f, () => AcceptButtonPressed.InvokeIfNotNull(this));
        }

        public override void OnBackButtonPressed()
        {
            // Skips the sound calls made by the cancel button but otherwise has the same outward
            // effect.
            CancelButtonPressed.InvokeIfNotNull(this);
        }
    }
}
