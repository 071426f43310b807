/*
 * Shows the store's earn-for-free section with buttons for incentivised ads, a disabled-ads state
 * and an offer wall. After Init registers the buttons, each press is forwarded as an event with
 * this view as the sender. Controllers drive what is visible and enabled through the write-only
 * properties.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
	public class StoreItemOfferView : View
    {      

        internal event EventHandler IncentAdsButtonPressed;
        internal event EventHandler DisabledIncentAdsButtonPressed;
        internal event EventHandler OfferWallButtonPressed;

		[SerializeField] private Transform _earnFreeViewContainer;
	    [SerializeField] private UIButton _incentAdsButton;
	    [SerializeField] private UIButton _disabledIncentAdsButton;
		[SerializeField] private UIButton _offerWallButton;

		/// <summary>
		/// The hardware back button is ignored while this view is shown.
		/// </summary>
		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}

        internal bool EarnFreeViewVisible
		{
            set { _earnFreeViewContainer.SafeSetActive( value ); }
		}
        
		/// <summary>
		/// Sets both enabled state and active state, so when ads are not loaded the button is
		/// disabled and hidden. The separate disabled-ads button is not changed here.
		/// </summary>
		internal bool IncentAdsLoaded
		{
			set
			{
				_incentAdsButton.SafeIsEnabled( value );
                _incentAdsButton.SafeSetActive(value);
			}
		}
        
		internal bool OfferWallLoaded
		{
			// Changes only the enabled state, so the offer wall button stays visible when the
			// offer wall is not loaded.
			set { _offerWallButton.isEnabled = value; }
		}
        
        #region Public Methods
		/// <summary>
		/// Registers the three button handlers; nothing reaches the events until this has run.
		/// </summary>
		internal void Init()
		{
			_incentAdsButton.RegisterOnClickDelegate( OnIncentAdsButtonPressed );
		    _disabledIncentAdsButton.RegisterOnClickDelegate(OnDisabledIncentAdsButtonPressed);
			_offerWallButton.RegisterOnClickDelegate( OnOfferWallButtonPressed );
        }
        #endregion
		
		private void OnIncentAdsButtonPressed()
		{
            IncentAdsButtonPressed.InvokeIfNotNull(this);
		}

	    private void OnDisabledIncentAdsButtonPressed()
	    {
            DisabledIncentAdsButtonPressed.InvokeIfNotNull(this);
	    }

		private void OnOfferWallButtonPressed()
		{
            OfferWallButtonPressed.InvokeIfNotNull(this);
		}
	}
}
