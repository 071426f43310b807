/*
 * Loads Pat sprites and voice clips from asset bundles, falling back to a default neutral image
 * kept in a separate FTUE collection. Every image request goes through GetPatSprite, which turns
 * the loaded Texture2D into a Sprite, and GetImage retries with the default when the main
 * collection yields nothing. The enum overload maps a type to a sprite name first. Voice clips
 * come from the voice bundle, either by callback or synchronously.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;

using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Pat
{
	public class PatAssetHelper : Singleton<PatAssetHelper>
	{
		public enum PatSpriteType
		{
			Neutral,
			Shrug,
			ThumbsUp,
			VannaCelebrate,
			VannaPresenting,
			VannaShrug
			/** If a new enum type is added see the <see cref="GetPatNameFromType"/> method **/
		}

		public const string BundleCollectionName = "pat";
		public const string FTUEBundleCollectionName = "pat-ftue";
		public const string ImagesBundleName = "images";
		public const string VoiceBundleName = "voice";
		/// <summary>
		/// GetDefaultPatImage loads this name from the FTUE collection, and GetImageOrDefault sends
		/// requests for this name there instead of to the main collection.
		/// </summary>
		public const string DefaultPatSpriteName = "pat_neutral";
		
		/* Images */
		public bool IsBundleCollectionAvailable()
		{
			return Singleton<AssetBundleManager>.Instance.IsBundleCollectionAvailable(BundleCollectionName);
		}

		public void GetImage(string imageName, System.Action<Sprite> onComplete)
		{
			GetPatSprite(BundleCollectionName, ImagesBundleName, imageName, (Sprite asset) => {
				if (asset != null)
				{
					onComplete(asset);
				}
				else
				{
					GetDefaultPatImage(onComplete);
				}
			});
		}

		public void GetDefaultPatImage(System.Action<Sprite> onComplete)
		{
			GetPatSprite(FTUEBundleCollectionName, ImagesBundleName, DefaultPatSpriteName, onComplete);
		}

		public void GetImageOrDefault(string imageName, System.Action<Sprite> onComplete)
		{
			// Goes straight to the default when the main collection is unavailable or the name
			// already is the default; for example, "pat_shrug" with the collection available takes
			// the GetImage path.
			if (this.IsBundleCollectionAvailable() && imageName != DefaultPatSpriteName)
			{
				GetImage(imageName, onComplete);
			}
			else
			{
				GetDefaultPatImage(onComplete);
			}
		}

		public void GetImageOrDefault(PatSpriteType patType, System.Action<Sprite> onComplete)
		{
			GetImageOrDefault(GetPatNameFromType(patType), onComplete);
		}

		/// <summary>
		/// Unknown enum values log an error and map to the default name rather than failing.
		/// </summary>
		public string GetPatNameFromType(PatSpriteType patType)
		{
			switch (patType)
			{
			case PatSpriteType.Neutral:
				return DefaultPatSpriteName;
			case PatSpriteType.Shrug:
				return "pat_shrug";
			case PatSpriteType.ThumbsUp:
				return "pat_thumbsUp";
			case PatSpriteType.VannaCelebrate:
				return "vanna_celebrate";
			case PatSpriteType.VannaPresenting:
				return "vanna_presenting";
			case PatSpriteType.VannaShrug:
				return "vanna_shrug";
			default:
				WoFDebug.WriteToLog("Trying to get a Pat name by an unknown/missing Pat type", LogType.Error);
				return DefaultPatSpriteName;
			}
		}

		private void GetPatSprite(string collectionName, string bundleName, string imageName, System.Action<Sprite> onComplete)
		{
			Singleton<AssetService>.Instance.GetBundleAsset<Texture2D>(collectionName, bundleName, imageName, (Texture2D asset) => {
				if (asset != null)
				{
					// The sprite covers the whole texture and has a centred pivot; a null texture
					// reaches onComplete as null, which GetImage turns into a default request.
					Sprite targetSprite = Sprite.Create(asset,
						new Rect(0f, 0f, asset.width, asset.height),
						new Vector2(0.5f, 0.5f));
					onComplete(targetSprite);
				}
				else
				{
					onComplete(null);
				}
			});
		}

		/* VO */
		public void GetVoiceClip(string clipName, System.Action<AudioClip> onComplete)
		{
			Singleton<AssetService>.Instance.GetBundleAsset<AudioClip>(BundleCollectionName,
				VoiceBundleName,
				clipName,
				(AudioClip asset) => {
					onComplete(asset);
				});
		}

		// Synchronous version
		public AudioClipWrapper GetVoiceClip(string clipName)
		{
			return Singleton<AssetService>.Instance.GetAudioClip(BundleCollectionName, VoiceBundleName, clipName);
		}
	}
}
