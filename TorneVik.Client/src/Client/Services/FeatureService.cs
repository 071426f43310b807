/*
 * Decides whether features are on, using two sources: a rollout set fetched from the server and
 * cached on disk, and minimum client versions supplied through SetFeatureVersions. A feature is on
 * when it is in the rollout set or when the device's client version has reached its minimum.
 * RefreshFeatures replaces the rollout set from the server and raises FeaturesUpdatedEvent only
 * when its contents change.
 */
using System.Collections.Generic;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class FeatureService : Singleton<FeatureService>
    {
        private readonly Dictionary<string, ClientVersion> _features;
        private readonly NetworkRequestFactory _networkRequestFactory;

        private readonly HashSet<string> _featureRollout;

        public FeatureService()
        {
            _features = new Dictionary<string, ClientVersion>();
            _networkRequestFactory = CommonServiceFactory.GetService<NetworkRequestFactory>();

            // Get any previously fetched features
            _featureRollout = DiskBasedCache.Get<FeatureManifestResponse>(CacheKeys.FeatureManifestResponseKey)?.Manifest ?? new HashSet<string>();
        }

        public Dictionary<string, bool> FeatureStatus
        {
            get
            {
                Dictionary<string, bool> result = new Dictionary<string, bool>();

                // Rollout features are set first; each versioned feature then gets HasFeature,
                // which also returns true for any rollout feature, so the rollout still wins.
                foreach (var feature in _featureRollout)
                {
                    result[feature] = true;
                }

                foreach (var feature in _features)
                {
                    result[feature.Key] = HasFeature(feature.Key);
                }

                return result;
            }
        }

        public void SetFeatureVersions(Dictionary<string, ClientVersion> featureVersions)
        {
            // Merges by key: keys in the argument are overwritten, and keys not in it are kept.
            foreach (var featureKeyValue in featureVersions)
            {
                _features[featureKeyValue.Key] = featureKeyValue.Value;
            }
        }

        /// <summary>
        /// Tell if the user has enabled a feature
        /// Checks version only if is not fetched
        /// </summary>
        public bool HasFeature(string feature)
        {
            // Check if in FeatureRollout
            return _featureRollout.Contains(feature) || (_features.ContainsKey(feature) && _features[feature] <= DeviceInfo.Instance.ClientVersion);
        }

        /// <summary>
        /// Should be called upon app startup, and periodically
        /// </summary>
        public void RefreshFeatures()
        {
            NetworkRequest networkRequest = _networkRequestFactory.RefreshFeatures(response =>
            {
                // A failed response leaves both the rollout set and the cache as they were.
                if (response.IsSuccess)
                {
                    DiskBasedCache.Set(CacheKeys.FeatureManifestResponseKey, response.Data);

                    // If there are any features to update
                    if (response.Data?.Manifest?.Count > 0)
                    {
                        // Unchanged contents raise no event; changed contents are copied into the
                        // existing set rather than replacing it.
                        if (!response.Data.Manifest.SetEquals(_featureRollout))
                        {
                            // Clear and add into _featureRollout
                            _featureRollout.Clear();
                            foreach (string feature in response.Data.Manifest)
                            {
                                _featureRollout.Add(feature);
                            }

                            // Raise event to trigger changes
                            DomainEvents.Raise(new FeaturesUpdatedEvent());
                        }
                    }

                    // If our computed hash set is non empty, now delete it
                    else if (_featureRollout.Count > 0)
                    {
                        // An empty or missing manifest clears the rollout and removes the entry
                        // cached just above, so a restart also begins with no rollout features.
                        _featureRollout.Clear();
                        DiskBasedCache.Remove(CacheKeys.FeatureManifestResponseKey);
                        DomainEvents.Raise(new FeaturesUpdatedEvent());
                    }
                }
            });

            NetworkService.QueueNetworkRequest(networkRequest);
        }
    }
}
