/*
 * Loads gacha artwork asynchronously and hands it back only through onComplete callbacks. The
 * closed high-resolution icon is fetched from the URL stored on the gacha by an ImageService
 * coroutine started on CoEx.Instance. Store-listing icons are loaded from the "icons" bundle in
 * the "gachas" collection through AssetService.
 */
using System;

using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Store;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Utilities;

using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.CraftingGacha
{
	public class CraftingGachaAssetHelper
	{
		#region Static Properties

		private const string GachaBundleCollectionName = "gachas";

		private const string IconBundleName = "icons";
		#endregion
		#region Static Public API

		public static void GetGachaClosedIconHigh(MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha gacha, Action<UnityEngine.Texture2D> onComplete)
		{
			string url = gacha.ClosedIconHigh;
			CoEx.Instance.StartCoroutine(ImageService.GetImageFromUrl(url, onComplete));
		}

		public static void GetGachaIcon(CraftingGachaStoreListing gachaStoreListing, Action<UnityEngine.Texture> onComplete)
		{
			var assetPath = gachaStoreListing.IconName;
			// Both GetGachaIcon overloads take the listing's IconName as the asset path inside the
			// icons bundle.
			GetGachaAsset(IconBundleName, assetPath, onComplete);
		}

		public static void GetGachaIcon(CraftingGachaBannerStoreListing gachaBannerStoreListing, Action<UnityEngine.Texture> onComplete)
		{
			var assetPath = gachaBannerStoreListing.IconName;
			GetGachaAsset(IconBundleName, assetPath, onComplete);
		}

		public static void GetGachaAsset<T>(string bundle, string assetpath, Action<T> onComplete) where T : UnityEngine.Object
		{
			// Every bundle load uses the "gachas" collection, and the loaded asset is passed
			// straight to onComplete.
			Singleton<AssetService>.Instance.GetBundleAsset<T>(GachaBundleCollectionName, bundle, assetpath, asset => 
				onComplete.Invoke(asset)
				, true);
		}
		#endregion
	}
}
