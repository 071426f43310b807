/*
 * Loads store sprites from the "Store" bundle collection, choosing the normal or the large icon
 * bundle and using the listing's IconName as the asset path. Both icon methods go through
 * GetStoreAsset, which forwards the request to AssetService and passes the loaded asset to the
 * callback.
 */
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using TorneVik.Common;
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Models.Store;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
	public class StoreAssetHelper
	{
		private const string StoreBundleCollectionName = "Store";
		private const string IconBundleName = "Icons";
		private const string LargeIconBundleName = "IconsLarge";

		public static void GetStoreIcon(DiamondStoreListing commodity, Action<Sprite> onComplete)
		{
			var iconName = commodity.IconName;
			GetStoreAsset<Sprite>(IconBundleName, iconName, onComplete);
		}

		public static void GetLargeStoreIcon(DiamondStoreListing commodity, Action<Sprite> onComplete)
		{
			var iconName = commodity.IconName;
			GetStoreAsset<Sprite>(LargeIconBundleName, iconName, onComplete);
		}

		/// <summary>
		/// The callback is wrapped and called without a null check, so callers must pass a non-null
		/// onComplete.
		/// </summary>
		public static void GetStoreAsset<T>(string bundle, string assetpath, Action<T> onComplete) where T : UnityEngine.Object
		{
			AssetService.Instance.GetBundleAsset<T>(
				StoreBundleCollectionName,
				bundle,
				assetpath,
				asset => onComplete(asset));
		}
	}
}
