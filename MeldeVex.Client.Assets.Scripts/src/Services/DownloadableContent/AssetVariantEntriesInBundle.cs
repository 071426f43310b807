/*
 * Maps an identifier to the comma-separated variant names given for it and picks one of them at
 * random on request.
 */
using System.Collections.Generic;
using TorneVik.Common;
using UnityEngine;
using System;

namespace MeldeVex.Client.Assets.Scripts.Services.DownloadableContent
{
    public class AssetVariantEntriesInBundle
    {
        public AssetVariantEntriesInBundle()
        {
            Variants = new Dictionary<string, string[]>();
        }

        private Dictionary<string, string[]> Variants { get; set; }

        /// <summary>
        /// A duplicate identifier trips the assertion and then replaces the earlier list. Example:
        /// "red,blue" becomes ["red", "blue"].
        /// </summary>
        public void AddVariantsForIdentifier(string identifier, string elements)
        {
            WoFDebug.Assert(!Variants.ContainsKey(identifier), "duplicate entry found for Asset Variant manifest entry " + identifier);
            Variants[identifier] = elements.Split(new[] { ',' } );
        }

        public string[] GetVariants(string identifier)
        {
            return Variants[identifier];
        }

        public string GetRandomVariant(string identifier)
        {
            string[] elements = GetVariants(identifier);
            // Integer Range excludes its upper bound, so the index runs 0 to Length - 1; Split
            // always yields at least one element.
            return elements[UnityEngine.Random.Range(0, elements.Length)];
        }

        public bool ContainsIdentifier(string identifier)
        {
            return Variants.ContainsKey(identifier);
        }
    }
}
