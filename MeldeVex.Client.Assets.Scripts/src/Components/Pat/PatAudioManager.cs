/*
 * Plays Pat voice lines by picking a random recorded variant from a manifest of the Pat bundle
 * collection. The constructor subscribes to collection-available events and, if the collection is
 * already there, reads its manifest at once; later availability events replace the manifest.
 * PlayAudio checks availability, looks up the identifier, builds identifier/variant and hands the
 * loaded clip to AudioManager.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Services.DownloadableContent;
using System;

using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Pat
{
	public class PatAudioManager : Singleton<PatAudioManager>
	{
		private string VoiceBundleName = "voice";
		
		/// <summary>
		/// Marking the constructor obsolete with the error flag set makes direct construction a
		/// compile error.
		/// </summary>
		[Obsolete("Use instance property to access singleton", true)] //This is because we need to subscribe to some asset bundle collection events.
		public PatAudioManager()
		{
			Singleton<AssetBundleManager>.Instance.CollectionManager.BundleCollectionAvailableEvent += BundleCollectionAvailableEvent;
			// An empty manifest stays in place until a real one is read, so PlayAudio has an
			// object to query in between.
			AudioFilesManifest = new AssetVariantsCollectionManifest();
			
			if (Singleton<PatAssetHelper>.Instance.IsBundleCollectionAvailable())
			{
				Singleton<AssetBundleManager>.Instance.CollectionManager.FilePathForAssetBundleCollection(
					PatAssetHelper.BundleCollectionName,
					(string path) =>
					{
						this.ReadAudioManifest(path);
					});
			}
		}
		
		private AssetVariantsCollectionManifest AudioFilesManifest { get; set; }

		private void BundleCollectionAvailableEvent(object sender, AssetBundleCollectionManager.BundleCollectionAvailableEventArgs bundleCollectionAvailableEventArgs)
		{
			if (bundleCollectionAvailableEventArgs.CollectionId == PatAssetHelper.BundleCollectionName)
			{
				ReadAudioManifest(bundleCollectionAvailableEventArgs.CollectionPath);
			}
		}

		private void ReadAudioManifest(String path)
		{
			AudioFilesManifest = new AssetVariantsCollectionManifest(path);
		}

		public void PlayAudio(PatAudioClip clip)
		{
			if (Singleton<PatAssetHelper>.Instance.IsBundleCollectionAvailable())
			{
				string patDeclaration = clip.Identifier;
				if (AudioFilesManifest.HasEntry(VoiceBundleName, patDeclaration))
				{
					string variant = AudioFilesManifest.GetRandomVariant(VoiceBundleName, patDeclaration);
					string patClip = patDeclaration + "/" + variant;
					Singleton<PatAssetHelper>.Instance.GetVoiceClip(patClip, (AudioClip asset) =>
					{
						Singleton<AudioManager>.Instance.PlaySound(asset);
					});	
				}
				else // Error!
				{
					// A missing identifier plays nothing and only raises the debug assert.
					WoFDebug.Assert(false, "identifier not found playing Pat audio: " + patDeclaration);
				}
			}
		}
	}
}
