using System;
using System.Collections.Generic;
using System.Linq;
using TorneVik.Common;


namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    /// <summary>
    /// Coalesces refresh requests. Fresh data answers at once, and requests made during a running
    /// refresh share its single result.
    /// </summary>
    public class DataCacheHelper
    {
        #region Constructors

        /// <summary>
        /// The timeout is in seconds. A value of zero or less makes every non-forced call refresh.
        /// </summary>
        public DataCacheHelper(float cacheFreshnessTimeoutSeconds, Action<CoEx.CallbackCollector> refreshDataAction)
        {
            CacheFreshnessTimeoutSeconds = cacheFreshnessTimeoutSeconds;
            DoRefreshData = refreshDataAction;

            // MinValue makes the first non-forced call refresh, since the elapsed seconds are then
            // huge.
            LatestRefreshTime = DateTime.MinValue;
            RefreshCallbackQueue = new Queue<Action<Error>>();
        }
        #endregion

        #region Properties
        private float CacheFreshnessTimeoutSeconds { get; set; }

        private Action<CoEx.CallbackCollector> DoRefreshData { get; set; }

        private DateTime LatestRefreshTime { get; set; }

        private bool RefreshInProgress { get; set; }

        private Queue<Action<Error>> RefreshCallbackQueue { get; set; }
        #endregion

        #region Public Methods

        /// <summary>
        /// Actually refreshes and re-populates the data.
        /// </summary>
        /// <param name="onComplete">The action to invoke after successfully refreshing the data.</param>
        /// <param name="forceRefreshNow">If true, will force an update immediately.</param>
        public void RefreshData(Action<Error> onComplete, bool forceRefreshNow)
        {
            //If we are not forcing immediate refresh, check to see if the cached data is fresh enough to return as is
            if (!forceRefreshNow)
            {
                // This uses local time. A forward clock change can expire the cache early, and a
                // backward change can extend it.
                double secondsSinceLastRefresh = (DateTime.Now - LatestRefreshTime).TotalSeconds;
                if (secondsSinceLastRefresh < CacheFreshnessTimeoutSeconds)
                {
                    WoFDebug.LogFormatted("Suppressing data update - data considered fresh ({0} seconds)", secondsSinceLastRefresh);
                    // The fresh-data path completes synchronously with a null error, before
                    // RefreshData returns.
                    onComplete.SafeCall(null);
                    return;
                }
            }

            //So we are refreshing the data. Register the update action regardless of whether there is a current
            //update in progress. We will invoke all those updates once the current update is done.
            RefreshCallbackQueue.Enqueue(onComplete);
            // The callback is already queued, so it runs when the in-flight refresh finishes and
            // gets that refresh's error.
            if (RefreshInProgress)
            {
                WoFDebug.Log("Suppressing data update - update already in progress");
                return;
            }

            //Allow the outside service to update the data itself
            RefreshInProgress = true;
            CoEx.CallbackCollector collector = new CoEx.CallbackCollector();
            // DoRefreshData must register its async work on the collector before SetReady runs.
            DoRefreshData.Invoke(collector);

            //Populate the cached data once all required data callbacks finish successfully
            collector.SetReady(onCompleteError => {
                //Update required state variables
                RefreshInProgress = false;
                // A failed refresh leaves the old timestamp, so the next call tries again instead
                // of serving failed data as fresh.
                if (onCompleteError == null)
                {
                    LatestRefreshTime = DateTime.Now;
                }

                //Invoke the current list of callbacks in the event that they were queued up while we were updating data.
                //Because of the threading issues, we need to create a copy of the enumerator and clear the original list immediately. Otherwise, we may lose
                //some callbacks that try to register themselves during the call below.
                Action<Error>[] callbackCopy = RefreshCallbackQueue.ToArray();
                // The queue is cleared before callbacks run, so a callback that calls RefreshData
                // starts a new cycle instead of being dropped.
                RefreshCallbackQueue.Clear();
                foreach (Action<Error> complete in callbackCopy)
                {
                    complete.SafeCall(onCompleteError);
                }
            });
        }

        public void InvalidateCache()
        {
            LatestRefreshTime = DateTime.MinValue;
        }
        #endregion
    }
}
