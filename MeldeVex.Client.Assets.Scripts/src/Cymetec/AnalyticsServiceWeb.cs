/*
 * Web-build analytics service: batches go to VolatileMemoryBatchRepository, flushes run every 10
 * seconds, and registration sends the platform "web" with a persistent client-generated id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cymetec
{
    public class AnalyticsServiceWeb : AnalyticsService
    {
        public AnalyticsServiceWeb() : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            flushPeriodSeconds = 10;
        }

        protected override void CreateBatchRepository()
        {
            batchRepository = new VolatileMemoryBatchRepository();
        }

        protected override IEnumerator PopulateRegistrationProperties(Dictionary<string, object> registrationProperties)
        {
            string clientId = null;
            string prefsKey = "Cymetec.Analytics.Web.ClientGeneratedKey";
            if (PlayerPrefs.HasKey(prefsKey))
            {
                clientId = PlayerPrefs.GetString(prefsKey);
            }
            else
            {
                // Created once and stored under a web-specific PlayerPrefs key, so it stays
                // separate from the ids the other platform services keep.
                clientId = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(prefsKey, clientId);
            }

            registrationProperties["sys.platform"] = "web";
            registrationProperties["sys.client_generated_id"] = clientId;
            yield break;
        }
    }
}
