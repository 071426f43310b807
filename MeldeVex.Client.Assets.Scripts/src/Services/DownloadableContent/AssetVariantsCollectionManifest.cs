/*
 * Loads a text manifest from a collection folder that maps a bundle name and a short identifier to
 * one or more variant names, and answers lookups and random picks against it. Only the path
 * constructor reads the file, and it builds the Bundles dictionary that every lookup relies on.
 * Each manifest line is added to a per-bundle entry object, so repeated bundle and identifier
 * pairs pile up variants instead of replacing them.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Services.DownloadableContent
{

	public class AssetVariantsCollectionManifest
	{
		public const string AssetVariantsManifestFileName = "assetvariants.mf";
		
		public AssetVariantsCollectionManifest ()
		{
		}
		
		public AssetVariantsCollectionManifest( string assetBundleCollectionPath )
		{
			ReadAudioManifest(assetBundleCollectionPath);
		}
		
		/// <summary>
		/// Keyed by bundle name. It is filled only by ReadAudioManifest, so instances made with the
		/// parameterless constructor have nothing assigned here.
		/// </summary>
		private Dictionary<string, AssetVariantEntriesInBundle> Bundles { get; set; }
		
		/// <summary>
		/// Both levels must match, so an identifier that exists under another bundle still gives
		/// false.
		/// </summary>
		public bool HasEntry( string bundleName, string identifier )
		{
			return Bundles.ContainsKey(bundleName) && Bundles[bundleName].ContainsIdentifier(identifier);
		}
		
		// Returns null if no entry found!
		public string[] GetVariants( string bundleName, string identifier )
		{
			if( !HasEntry(bundleName, identifier) )
			{
				return null;
			}
			
			return Bundles[bundleName].GetVariants(identifier);
		}
		
		/// <summary>
		/// Like GetVariants, this gives null when the bundle or identifier is absent, so callers
		/// must check before using the name.
		/// </summary>
		public string GetRandomVariant( string bundleName, string identifier )
		{
			if( !HasEntry(bundleName, identifier) )
			{
				return null;
			}
			
			return Bundles[bundleName].GetRandomVariant(identifier);
		}
		
		private void ReadAudioManifest( string rootPath )
		{
			Bundles = new Dictionary<string, AssetVariantEntriesInBundle>();
			
			// The file name is joined to the root with a forward slash, so a root of "bundles/sfx"
			// reads "bundles/sfx/assetvariants.mf".
			string manifestPath = rootPath + "/" + AssetVariantsManifestFileName;
			
			if( File.Exists(manifestPath) )
			{
				using( StreamReader reader = new StreamReader(manifestPath, Encoding.UTF8) )
				{
					string manifest = reader.ReadToEnd();
					
					// Stripping carriage returns first lets files with Windows line endings split
					// cleanly on '\n' without a trailing '\r' on each variant name.
					manifest = manifest.Replace("\r", string.Empty);
				
					string[] lines = manifest.Split('\n');
					
					foreach( string line in lines )
					{
						// Blank lines, including the one after a final newline, are skipped rather
						// than treated as malformed entries.
						if( line.Length == 0 )
						{
							continue;
						}
						
						string[] pieces = line.Split(':');
						
						//
						// Each entry should be Bundle Name : Small Identifier (not necessarily guaranteed to be unique) : Actual Name of Variant in Audio Bundle
						//
						WoFDebug.Assert(pieces.Length == 3, "found " + pieces.Length + " elements reading Asset Variants manifest file line, expected 3.");
						
						// For a line "ui:click:click_02", the bundle is "ui", the identifier
						// "click" and the variant "click_02"; any fields past the third are
						// ignored.
						string bundleName = pieces[0];
						string smallIdentifier = pieces[1];
						string variant = pieces[2];
						
						if( !Bundles.ContainsKey(bundleName) )
						{
							Bundles[bundleName] = new AssetVariantEntriesInBundle();
						}
						
						Bundles[bundleName].AddVariantsForIdentifier(smallIdentifier, variant);
					}
				}
			}
			else
			{
				// failed to read, keep everything at defaults.
				WoFDebug.LogError( "variant manifest not found: " + manifestPath );
				// A missing file leaves an empty dictionary, so HasEntry returns false and both
				// getters return null for every request.
				Bundles = new Dictionary<string, AssetVariantEntriesInBundle>();
			}
		}
	}
}
