/*
 * iOS analytics service: it stores batches in iOSEventBatchRepository, reports the advertising id,
 * vendor id and bundle version as device properties, and adds the two ids to registration.
 * Tracking runs the base first and then sends each value only when it differs from its PlayerPrefs
 * cache; Awake is not overridden, so the base flush period stays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cymetec
{
    public class AnalyticsServiceiOS : AnalyticsService
    {
        public AnalyticsServiceiOS() : base()
        {
        }

        protected override void CreateBatchRepository()
        {
            batchRepository = new iOSEventBatchRepository();
        }

        protected override void TrackStandardProperties()
        {
            base.TrackStandardProperties();
            string adId = NativeInfo.GetAdId(false);
            // Unlike the Android IMEI there is no empty check: an empty id differs from a cached
            // non-empty one and is sent and cached.
            if (adId != PlayerPrefs.GetString("Cymetec.Analytics.sys.advertising_id"))
            {
                SetDeviceProperty("sys.advertising_id", adId);
                PlayerPrefs.SetString("Cymetec.Analytics.sys.advertising_id", adId);
            }
            string vendorId = NativeInfo.GetIdForVendor(false);
            if (vendorId != PlayerPrefs.GetString("Cymetec.Analytics.sys.vendor_id"))
            {
                SetDeviceProperty("sys.vendor_id", vendorId);
                PlayerPrefs.SetString("Cymetec.Analytics.sys.vendor_id", vendorId);
            }
            string version = NativeInfo.GetAppBuildNumber(false);
            if (version != PlayerPrefs.GetString("Cymetec.Analytics.sys.ios_bundle_version"))
            {
                SetDeviceProperty("sys.ios_bundle_version", version);
                PlayerPrefs.SetString("Cymetec.Analytics.sys.ios_bundle_version", version);
            }
        }

        protected override IEnumerator PopulateRegistrationProperties(Dictionary<string, object> registrationProperties)
        {
            // Values are read straight from native code with no waiting, so this coroutine
            // finishes on its first step.
            registrationProperties["sys.advertising_id"] = NativeInfo.GetAdId(false);
            registrationProperties["sys.vendor_id"] = NativeInfo.GetIdForVendor(false);
            registrationProperties["sys.platform"] = "ios";
            registrationProperties["sys.store"] = "Apple";
            yield break;
        }
    }
}
