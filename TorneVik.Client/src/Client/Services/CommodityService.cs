/*
 * Keeps one commodity manifest per service instance, loaded lazily from the disk cache and
 * refreshed from the server. The getter reads the cached dictionary only while no manifest is
 * held, and the private setter writes through to the cache. UpdateCommodities sends the cached
 * version with the request and replaces the manifest when the server reports a different version.
 */
using System;
using TorneVik.Common;

namespace TorneVik.Client.Services
{
    public class CommodityService<T> where T : CommodityDto
    {
        private static readonly ILogger Logger = LogManager.Instance.GetLogger();
        private CommodityManifest<T> _manifest;

        public CommodityManifest<T> CommodityManifest
        {
            get
            {
                if (_manifest == null)
                {
                    var result = DiskBasedCache.Get<System.Collections.Generic.Dictionary<string, T>>(CacheKeys.CommodityManifestKey);
                    if (result != null)
                    {
                        _manifest = new CommodityManifest<T>(result);
                    }
                }
                return _manifest;
            }
            private set
            {
                _manifest = value;
                DiskBasedCache.Set(CacheKeys.CommodityManifestKey, _manifest.AllCommodities);
            }
        }

        public NetworkRequest UpdateCommodities(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High)
        {
            string cachedVersion = DiskBasedCache.Get<ResponseVersion>(CacheKeys.CommodityManifestVersionKey)?.Value;
            var networkRequest = CommonServiceFactory.GetService<NetworkRequestFactory>().CommodityManifest<T>(cachedVersion, response =>
            {
                var result = response.IsSuccess;

                if (result)
                {

                    // Reading CommodityManifest here can load it from disk, so a replacement
                    // happens only when the version changed or neither memory nor disk holds a
                    // manifest.
                    if (response.Data.Version != cachedVersion || CommodityManifest == null)
                    {
                        Logger.Debug("Commodity manifest version difference or existing was null, so setting");
                        CommodityManifest = new CommodityManifest<T>(response);

                        // The version is stored after the manifest, so the manifest has already
                        // been written whenever a new version is stored.
                        DiskBasedCache.Set(CacheKeys.CommodityManifestVersionKey, new ResponseVersion(response.Data.Version));
                    }
                }

                onComplete?.Invoke(response.Error);
            }, priority);

            NetworkService.QueueNetworkRequest(networkRequest);
            return networkRequest;
        }
    }
}
