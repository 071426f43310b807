/*
 * Windows Store analytics service: same flow as the other client-id services, with its own
 * PlayerPrefs key and the platform string "WINDOWS_STORE".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cymetec
{
    public class AnalyticsServiceWindowsStore : AnalyticsService
    {
        public AnalyticsServiceWindowsStore() : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            // Overrides the base flush period, so it must follow base.Awake to take effect.
            flushPeriodSeconds = 10;
        }

        protected override void CreateBatchRepository()
        {
            batchRepository = new VolatileMemoryBatchRepository();
        }

        protected override IEnumerator PopulateRegistrationProperties(Dictionary<string, object> registrationProperties)
        {
            string clientId = null;
            string prefsKey = "Cymetec.Analytics.Wsa.ClientGeneratedKey";
            if (PlayerPrefs.HasKey(prefsKey))
            {
                clientId = PlayerPrefs.GetString(prefsKey);
            }
            else
            {
                // A 32-hex-digit GUID generated on first registration and read back from
                // PlayerPrefs afterwards.
                clientId = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(prefsKey, clientId);
            }

            registrationProperties["sys.platform"] = "WINDOWS_STORE";
            registrationProperties["sys.client_generated_id"] = clientId;
            yield break;
        }
    }
}
