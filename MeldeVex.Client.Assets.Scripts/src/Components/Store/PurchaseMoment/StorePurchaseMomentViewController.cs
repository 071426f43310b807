/*
 * Controller for the purchase moment view: the caller passes the bought listing and a callback
 * through Init, which must happen before the view loads because ViewDidLoad hands Commodity to the
 * view. When it appears, it plays an appear sound followed by a sparkle sound. It requests a
 * collapsed header with buttons disabled, or a hidden one, and then invokes the caller's callback
 * once the view has fully appeared.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Store.PurchaseMoment
{
	public class StorePurchaseMomentViewController : ViewController
	{
		#region local variables
		public override NavigationContentType NavigationContentType
		{
			get { return NavigationContentType.ClaimControl; }
		}

		private StoreListingSku Commodity { get; set; }

		private Action ViewDismissed { get; set; }
		#endregion

		#region view
		public override NavigationHeaderStateRequest GetHeaderStateRequest()
		{
			// The collapsed header keeps its place when it is already visible, but its buttons are
			// disabled so they cannot be used during the moment.
			var state = UIService.Instance.IsPlayerHeaderVisible ? HeaderConfig.Collapsed().DisableAllButtons() : HeaderConfig.Hidden();
			return new NavigationHeaderStateRequest(state, true);
		}

		protected override void ViewDidLoad()
		{
			SetupView();
		}

		protected override void ViewWillAppear()
		{
			// The sparkle sound is started from the appear sound's callback, so the two play in
			// sequence rather than together.
			AudioManager.Instance.PlaySound(AudioClipName.Effects.GachaAppear, false, 1f,
				audioRef => AudioManager.Instance.PlaySound(AudioClipName.Effects.CollectionCompleteSparkle));
		}

		// These calls are handled in ViewDidAppear, to avoid switching to main menu view, while popup is appearing (it needs to be on top)
		protected override void ViewDidAppear()
		{
			CoEx.SafeCall(ViewDismissed);
		}

		/// <summary>
		/// Only stores values; they take effect when ViewDidLoad and ViewDidAppear run.
		/// </summary>
		public void Init(StoreListingSku commodity, Action viewDismissed)
		{
			ViewDismissed = viewDismissed;
			Commodity = commodity;
		}

		private void SetupView()
		{
			var view = GetView<StorePurchaseMomentView>();
			view.Init(Commodity);
		}
		#endregion
	}
}
