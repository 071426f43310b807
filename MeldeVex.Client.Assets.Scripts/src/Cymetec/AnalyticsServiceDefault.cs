/*
 * Generic analytics service: it uses VolatileMemoryBatchRepository, shortens the flush period to
 * 10 seconds, and registers with a client-generated id plus a platform string that depends on
 * whether it runs in the editor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Cymetec
{
    public class AnalyticsServiceDefault : AnalyticsService
    {
        public AnalyticsServiceDefault() : base()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            // Set after base.Awake so it replaces whatever period the base assigned.
            flushPeriodSeconds = 10;
        }

        protected override void CreateBatchRepository()
        {
            batchRepository = new VolatileMemoryBatchRepository();
        }

        protected override IEnumerator PopulateRegistrationProperties(Dictionary<string, object> registrationProperties)
        {
            string clientId = null;
            string prefsKey = "Cymetec.Analytics.Default.ClientGeneratedKey";
            if (PlayerPrefs.HasKey(prefsKey))
            {
                clientId = PlayerPrefs.GetString(prefsKey);
            }
            else
            {
                // The id is a GUID in "N" format (32 hex digits, no hyphens), made once and kept
                // in PlayerPrefs, so later launches reuse it until prefs are cleared.
                clientId = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(prefsKey, clientId);
            }

            if (Application.isEditor)
            {
                registrationProperties["sys.platform"] = "WINDOWS";
            }
            else
            {
                registrationProperties["sys.platform"] = "LINUX";
            }

            registrationProperties["sys.client_generated_id"] = clientId;
            yield break;
        }
    }
}
