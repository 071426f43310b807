/*
 * Android analytics service: it stores batches in AndroidEventBatchRepository, reports device and
 * install identifiers as device properties, and fills the registration dictionary.
 * TrackStandardProperties runs the base tracking first, then sends each identifier only when it
 * differs from the copy cached in PlayerPrefs. PopulateRegistrationProperties is a coroutine that
 * adds the identifiers at once but may wait several frames for the platform's advertising id
 * before it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cymetec
{
    public class AnalyticsServiceAndroid : AnalyticsService
    {
        public AnalyticsServiceAndroid() : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void CreateBatchRepository()
        {
            batchRepository = new AndroidEventBatchRepository();
        }

        protected override void TrackStandardProperties()
        {
            base.TrackStandardProperties();
            // An empty IMEI is never sent or cached, so a failed read leaves the last known value
            // in place; the identifiers below have no such guard.
            string imei = NativeInfo.GetIMEI(false);
            if (!string.IsNullOrEmpty(imei) && imei != PlayerPrefs.GetString("Cymetec.Analytics.sys.imei"))
            {
                SetDeviceProperty("sys.imei", imei);
                PlayerPrefs.SetString("Cymetec.Analytics.sys.imei", imei);
            }
            string serialNumber = NativeInfo.GetSerialNumber(false);
            // PlayerPrefs.GetString yields an empty string for an unset key, so on the first run
            // any non-empty value differs and is sent.
            if (serialNumber != PlayerPrefs.GetString("Cymetec.Analytics.sys.serial"))
            {
                SetDeviceProperty("sys.serial", serialNumber);
                PlayerPrefs.SetString("Cymetec.Analytics.sys.serial", serialNumber);
            }
            string androidId = NativeInfo.GetAndroidID(false);
            if (androidId != PlayerPrefs.GetString("Cymetec.Analytics.sys.android_id"))
            {
                SetDeviceProperty("sys.android_id", androidId);
                PlayerPrefs.SetString("Cymetec.Analytics.sys.android_id", androidId);
            }
            string macAddress = NativeInfo.GetMacAddress(false);
            if (macAddress != PlayerPrefs.GetString("Cymetec.Analytics.sys.mac_address"))
            {
                SetDeviceProperty("sys.mac_address", macAddress);
                PlayerPrefs.SetString("Cymetec.Analytics.sys.mac_address", macAddress);
            }
            string appVersion = NativeInfo.GetAppBuildNumber(false);
            if (appVersion != PlayerPrefs.GetString("Cymetec.Analytics.sys.android_version_code"))
            {
                int code = 0;
                // A numeric build number is sent as an int, e.g. "42" becomes 42, while one such
                // as "1.2" is sent as the raw string; the cache always keeps the raw string.
                if (Int32.TryParse(appVersion, out code))
                {
                    SetDeviceProperty("sys.android_version_code", code);
                }
                else
                {
                    SetDeviceProperty("sys.android_version_code", appVersion);
                }
                PlayerPrefs.SetString("Cymetec.Analytics.sys.android_version_code", appVersion);
            }
        }

        protected override IEnumerator PopulateRegistrationProperties(Dictionary<string, object> registrationProperties)
        {
            string imei = NativeInfo.GetIMEI(false);
            if (!string.IsNullOrEmpty(imei))
            {
                registrationProperties["sys.imei"] = imei;
            }
            registrationProperties["sys.serial"] = NativeInfo.GetSerialNumber(false);
            registrationProperties["sys.android_id"] = NativeInfo.GetAndroidID(false);
            registrationProperties["sys.mac_address"] = NativeInfo.GetMacAddress(false);
            registrationProperties["sys.store"] = "Google";

            float startTime = Time.time;
            // Polls once per frame; when the id is already set the loop body never runs and no
            // frame is spent. The timeout is checked after each yield, so the wait ends just past
            // 10 seconds of Time.time.
            while (string.IsNullOrEmpty(CymetecPlatform.Instance.GooglePlayAdId))
            {
                yield return null;
                if (Time.time - startTime > 10f)
                {
                    Debug.LogWarning("Timeout waiting for Google Play Ad Id");
                    break;
                }
            }

            // "none" is treated like an empty id, and in both cases the advertising id key is left
            // out of the dictionary.
            if (!string.IsNullOrEmpty(CymetecPlatform.Instance.GooglePlayAdId) &&
                CymetecPlatform.Instance.GooglePlayAdId != "none")
            {
                registrationProperties["sys.google_advertising_id"] = CymetecPlatform.Instance.GooglePlayAdId;
            }

            registrationProperties["sys.platform"] = "android";
            yield break;
        }
    }
}
