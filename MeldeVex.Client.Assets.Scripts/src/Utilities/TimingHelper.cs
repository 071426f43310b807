/*
 * Records startup and performance timings in seconds, measured from an estimated launch time, and
 * reports them to the analytics service. The constructor backdates StartTime by the launch age the
 * Android activity returns from a static Java call, so timestamps include time spent before Unity
 * code ran. Fixed startup milestones log their timestamp as a duration starting at 0. StartMetric
 * and EndMetric pair up through a string key to measure a span. Metrics are queued until
 * SubmitInitialMetrics runs, and after that they go straight to analytics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AppPerformance;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public class TimingHelper : Singleton<TimingHelper>
    {
        /// <summary>
        /// A tick is 100 ns, so there are 10,000 per millisecond. For example, 2500 ms becomes
        /// 25,000,000 ticks, or 2.5 s.
        /// </summary>
        private const long MillisecondsToTicks = 10000;
        private const string WofActivityClass = "com.cymetec.WofUnityActivity";
        private const string GetLaunchTimeActivityMethod = "getTimeSinceLaunch";

        /// <summary>
        /// Marking the constructor obsolete with error set to true makes a direct call fail to
        /// compile, so the instance comes from Singleton.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public TimingHelper()
        {
            AppPerformanceMetrics = new Dictionary<string, double>();
            MetricsToSendAfterInit = new Queue<MetricData>();

            // Use native timestamp to account for Unity init
            // This doesn't account for Android Activity time to create or OS UI thread startup time
            TimeSpan nativeLoadTime = GetNativeTimeSinceLaunch();
            StartTime = DateTime.Now - nativeLoadTime;
        }

        private DateTime? StartTime { get; set; }

        private bool ReadyToSend { get; set; }

        private Dictionary<string, double> AppPerformanceMetrics { get; set; }

        private Queue<MetricData> MetricsToSendAfterInit { get; set; }

        private bool LoggedTutorialTime { get; set; }

        #region - Unity Lifecycle -

        private TimeSpan GetNativeTimeSinceLaunch()
        {
            // The using block disposes the Java class handle after the single static call.
            using (AndroidJavaClass playerClass = new AndroidJavaClass(WofActivityClass))
            {
                long launchTimeMs = playerClass.CallStatic<long>(GetLaunchTimeActivityMethod);
                return new TimeSpan(launchTimeMs * MillisecondsToTicks);
            }
        }

        #endregion

        #region - Utility Methods -

        public void LogPreloaderTime()
        {
            WoFDebug.Assert(StartTime.HasValue, "Start Time needs to be logged in the constructor");
            // A milestone is sent as start 0 with the elapsed seconds as its duration.
            LogMetric(Metric.StartToPreloader, 0, GetTimestamp());
        }

        public void LogGameManagerTime()
        {
            WoFDebug.Assert(StartTime.HasValue, "Start Time needs to be logged in the constructor");
            LogMetric(Metric.StartToGameManager, 0, GetTimestamp());
        }

        public void LogTimeToTutorialShow()
        {
            WoFDebug.Assert(StartTime.HasValue, "Start Time needs to be logged in the constructor");
            // Recording this lets LogTimeToWorldTour skip its metric for sessions that went
            // through the tutorial.
            LoggedTutorialTime = true;
            LogMetric(Metric.StartToTutorialScene, 0, GetTimestamp());
        }

        public void LogTimeToWorldTour()
        {
            // If the user logged tutorial time, we've already logged this info and we're just moving to world tour.
            if (LoggedTutorialTime)
            {
                return;
            }

            WoFDebug.Assert(StartTime.HasValue, "Start Time needs to be logged in the constructor");
            LogMetric(Metric.StartToWorldTour, 0, GetTimestamp());
        }

        public void SubmitInitialMetrics()
        {
            ReadyToSend = true;

            // Sends queued metrics in the order they were logged; ReadyToSend is set first, so
            // later metrics bypass the queue.
            foreach (MetricData metricData in MetricsToSendAfterInit)
            {
                Singleton<AnalyticsService>.Instance.TrackAppPerformance(metricData.Metric, metricData.StartTime, metricData.Duration);
            }
        }

        public void StartMetric(Metric metric, object uniqueIdentifier = null)
        {
            WoFDebug.Assert(StartTime.HasValue, "Start Time needs to be logged in the constructor");
            string key = GetMetricKey(metric, uniqueIdentifier);
            // Starting the same key again overwrites the earlier start time.
            AppPerformanceMetrics[key] = GetTimestamp();
        }

        public void EndMetric(Metric metric, object uniqueIdentifier = null)
        {
            WoFDebug.Assert(StartTime.HasValue, "Start Time needs to be logged in the constructor");
            string key = GetMetricKey(metric, uniqueIdentifier);

            // Needs a prior StartMetric with the same metric and identifier. Removing the key
            // afterwards lets the same key be timed again.
            WoFDebug.Assert(AppPerformanceMetrics.ContainsKey(key));
            double startTime = AppPerformanceMetrics[key];
            double endTime = GetTimestamp();
            double duration = endTime - startTime;

            AppPerformanceMetrics.Remove(key);
            LogMetric(metric, startTime, duration);
        }

        private void LogMetric(Metric metric, double startTime, double duration)
        {
            if (ReadyToSend)
            {
                Singleton<AnalyticsService>.Instance.TrackAppPerformance(metric, startTime, duration);
            }
            else
            {
                MetricsToSendAfterInit.Enqueue(new MetricData(metric, startTime, duration));
            }
        }

        /// <summary>
        /// Gets the timestamp of the current frame, relative to the app start time
        /// </summary>
        /// <returns>The seconds from the initialization of the manager until now.</returns>
        private double GetTimestamp()
        {
            if (!StartTime.HasValue)
            {
                // NaN only appears if StartTime is unset, which the asserts above guard against.
                return Double.NaN;
            }

            return (DateTime.Now - StartTime.Value).TotalSeconds;
        }

        private string GetMetricKey(Metric metric, object uniqueIdentifier = null)
        {
            // The identifier separates parallel spans of one metric. For example, identifier 7
            // gives "<metric>:7", and a null identifier leaves the text after the colon empty.
            return string.Format("{0}:{1}", metric.ToString(), uniqueIdentifier);
        }
        #endregion

        /// <summary>
        /// Immutable record of one metric held in the queue until SubmitInitialMetrics sends it.
        /// </summary>
        internal class MetricData
        {
            public MetricData(Metric metric, double startTime, double duration)
            {
                Metric = metric;
                StartTime = startTime;
                Duration = duration;
            }

            public Metric Metric { get; private set; }

            public double StartTime { get; private set; }

            public double Duration { get; private set; }
        }
    }
}
