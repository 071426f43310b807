/*
 * Drives bundle cache expiry from Unity's frame loop: Update counts frame time down from one
 * second and, once it has run out, calls CheckCacheTimeouts on the AssetBundleManager.
 */
using UnityEngine;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.DownloadableContent {
	public class AssetBundleManagerHost : MonoBehaviour {
        private const float UpdateCacheTimeout = 1.0f;
        private float _timeLeftToCheckCache = UpdateCacheTimeout;

        private void Update() {
            _timeLeftToCheckCache -= Time.deltaTime;
            if (_timeLeftToCheckCache <= 0) {
                Singleton<AssetBundleManager>.Instance.CheckCacheTimeouts();
            }
        }
    }
}
