/*
 * Base class for store banner cells that start purchases and load their own background image.
 * Start downloads the image at the subclass's BannerUrl and passes the texture back through the
 * abstract Background setter. A purchase first raises PurchaseStarted, then shows a busy indicator
 * while the buy sound plays. Purchase is called only when the sound's callback fires, and
 * PurchaseMade is raised only if that purchase completes without an error.
 */
using System;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.Purchasing;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Common.Constants;
using Error = TorneVik.Common.Error;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
	public abstract class StoreMarqueeCell : MonoBehaviour
	{
		internal event EventHandler PurchaseStarted;
		internal event EventHandler PurchaseMade;

		protected abstract Texture2D Background { set; }
		protected abstract string BannerUrl { get; }

		private bool IsBackgroundLoaded { get; set; }

		protected void PurchaseStoreItem(StoreListingSku storeListing)
		{
			RaisePurchaseStarted();
			AnalyticsService.Instance.LastTransactionContext = TransactionInfo.TransactionContext.Store;
			UIService.Instance.ShowActivityIndicator("Purchasing", true, false);

			Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.IapBuyButton, false, 1f, audioRef =>
			{
				UIService.Instance.HideActivityIndicator(null);

				Purchase(storeListing, ItemPurchasedHandler);
			}, null);
		}

		/// <summary>
		/// Virtual so a subclass can send the purchase somewhere else, but it must still call
		/// onComplete, or this class never raises PurchaseMade.
		/// </summary>
		protected virtual void Purchase(StoreListingSku storeListing, Action<Error, StoreListingSku> onComplete)
		{
			PurchaseService.Instance.Purchase(storeListing, onComplete);
		}

		private void ItemPurchasedHandler(Error error, StoreListingSku storeListing)
		{
			// On failure the shared purchase-error handling runs and PurchaseMade is not raised.
			if (error != null)
			{
				error.HandleStandardPurchaseErrors(null);
				return;
			}
			RaisePurchaseMade();
		}

		private void LoadBannerImage()
		{
			// A null or empty URL goes straight to the completion path with no texture, which logs
			// a download failure and leaves the background unset.
			if (string.IsNullOrEmpty(BannerUrl))
			{
				LoadBannerImageComplete(null);
				return;
			}
			StartCoroutine(ImageService.GetImageFromUrl(BannerUrl, LoadBannerImageComplete));
		}

		private void LoadBannerImageComplete(Texture2D texture)
		{
			if (texture == null)
			{
				WoFDebug.LogCommonError(MeldeVex.Common.Constants.Errors.Pictures.PictureDownloadFailed, null);
				return;
			}
			// The download can finish after the cell has gone, so the texture is applied only to a
			// cell that is still valid.
			if (!this.IsInvalidOrDestroyed())
			{
				Background = texture;
				IsBackgroundLoaded = true;
			}
		}

		private void Start()
		{
			LoadBannerImage();
		}

		protected virtual void RaisePurchaseStarted()
		{
			EventHandler purchaseStarted = PurchaseStarted;
			purchaseStarted.InvokeIfNotNull(this);
		}

		protected virtual void RaisePurchaseMade()
		{
			EventHandler purchaseMade = PurchaseMade;
			purchaseMade.InvokeIfNotNull(this);
		}
	}
}
