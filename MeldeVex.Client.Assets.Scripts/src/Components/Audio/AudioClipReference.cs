/*
 * Serializable pointer to an audio clip stored in an asset bundle, identified by collection,
 * bundle and asset path. Equality and hashing both use the colon-joined ToString text, so two
 * references with the same three strings are equal and hash alike.
 */
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Audio
{
    [Serializable]
    public class AudioClipReference
    {
        [SerializeField]
        private string _bundleCollectionName;
        public string BundleCollectionName
        {
            get { return _bundleCollectionName; }
            private set { _bundleCollectionName = value; }
        }

        [SerializeField]
        private string _bundleName;
        public string BundleName
        {
            get { return _bundleName; }
            private set { _bundleName = value; }
        }

        [SerializeField]
        private string _assetPath;
        public string AssetPath
        {
            get { return _assetPath; }
            private set { _assetPath = value; }
        }

        /// <summary>
        /// Leaves all three fields null until the serializer fills them.
        /// </summary>
        [Obsolete("for serializer use only")]
        public AudioClipReference()
        {
        }

        public AudioClipReference(string collectionName, string bundleName, string assetPath)
        {
            BundleCollectionName = collectionName;
            BundleName = bundleName;
            AssetPath = assetPath;
        }
        
        public override string ToString()
        {
            // For ("music", "menu", "theme.ogg") this gives "music:menu:theme.ogg".
            return string.Format("{0}:{1}:{2}", BundleCollectionName, BundleName, AssetPath);
        }

        public override bool Equals(object obj)
        {
            // object.Equals here tests reference identity, a quick exit before the string
            // comparison.
            if (base.Equals(obj))
            {
                return true;
            }

            AudioClipReference other = obj as AudioClipReference;

            if (other == null)
            {
                return false;
            }

            return ToString().Equals(obj.ToString());
        }

        public override int GetHashCode()
        {
            return ToString().GetHashCode();
        }
    }
}
