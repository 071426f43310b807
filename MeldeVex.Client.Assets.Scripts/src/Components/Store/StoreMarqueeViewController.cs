/*
 * Manages the store marquee view's event wiring and its teardown. It subscribes to the view when
 * the view appears. When the view is about to disappear, it first unhooks the cells and then
 * itself, and it clears the pages once the view has gone. A purchase start stops auto-rotation and
 * is not passed on, while purchases made and timer expiries are forwarded to this controller's
 * listeners.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
	public class StoreMarqueeViewController : ViewController
	{
		public event EventHandler PurchaseMade;
		public event EventHandler TimerExpired;

		public void Init()
		{
			GetView<StoreMarqueeView>().Init();
		}

		public void UpdateBanners(List<StoreListingSku> items)
		{
			// Deferred until the view has loaded, so banners can be supplied before it appears.
			ExecuteWhenLoaded(delegate { GetView<StoreMarqueeView>().UpdateBanners(items); });
		}

		protected override void ViewDidAppear()
		{
			StoreMarqueeView view = GetView<StoreMarqueeView>();
			view.PurchaseStarted += PurchaseStartedHandler;
			view.PurchaseMade += PurchaseMadeHandler;
			view.TimerExpired += TimerExpiredHandler;
		}

		protected override void ViewWillDisappear()
		{
			StoreMarqueeView view = GetView<StoreMarqueeView>();
			// Cell handlers are removed here, before the Cleanup in ViewDidDisappear clears the
			// cells.
			view.UnregisterEventHandlers();
			view.TimerExpired -= TimerExpiredHandler;
			view.PurchaseMade -= PurchaseMadeHandler;
			view.PurchaseStarted -= PurchaseStartedHandler;
		}

		protected override void ViewDidDisappear()
		{
			GetView<StoreMarqueeView>().Cleanup();
		}

		private void PurchaseStartedHandler(object sender, EventArgs args)
		{
			GetView<StoreMarqueeView>().IsScheduledScrollEnabled = false;
		}

		private void PurchaseMadeHandler(object sender, EventArgs args)
		{
			EventHandler purchaseMade = PurchaseMade;
			purchaseMade.InvokeIfNotNull(this);
		}

		private void TimerExpiredHandler(object sender, EventArgs args)
		{
			EventHandler timerExpired = TimerExpired;
			timerExpired.InvokeIfNotNull(this);
		}
	}
}
