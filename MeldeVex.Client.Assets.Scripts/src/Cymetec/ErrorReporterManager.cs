using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cymetec
{
    /// <summary>
    /// Collects what the platform knows about errors: breadcrumbs, custom data, the Titan device
    /// token and the user name go with every report. No crash reporting service is linked in
    /// this build, so a report is written to the plain log (never at error level, which the
    /// platform's log handler would send back here).
    /// </summary>
    public class ErrorReporterManager : IErrorReporter
    {
        private const int MaxBreadcrumbs = 50;

        private readonly Queue<string> _breadcrumbs = new Queue<string>();
        private readonly Dictionary<string, Dictionary<string, string>> _customData = new Dictionary<string, Dictionary<string, string>>();
        private string _titanToken = string.Empty;
        private string _userName = string.Empty;

        public ErrorReporterManager(CymetecPlatformConfig config)
        {
            Init(config);
        }

        public CymetecPlatformConfig Config { get; private set; }

        public void Init(CymetecPlatformConfig config)
        {
            Config = config;
        }

        public void Log(string message)
        {
            _breadcrumbs.Enqueue(message);
            while (_breadcrumbs.Count > MaxBreadcrumbs)
            {
                _breadcrumbs.Dequeue();
            }
        }

        public void SetTitanToken(string titanToken)
        {
            _titanToken = titanToken ?? string.Empty;
        }

        public void SetCustomData(string category, string attributeName, string attributeValue)
        {
            Dictionary<string, string> attributes;
            if (!_customData.TryGetValue(category, out attributes))
            {
                attributes = new Dictionary<string, string>();
                _customData[category] = attributes;
            }
            attributes[attributeName] = attributeValue;
        }

        public void SetUserName(string username)
        {
            _userName = username ?? string.Empty;
        }

        public void ReportException(Exception exception)
        {
            ReportError(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, "exception");
        }

        public void ReportError(string condition, string stackTrace, string type)
        {
            var customData = string.Join("; ", _customData
                .SelectMany(category => category.Value.Select(attribute => category.Key + "." + attribute.Key + "=" + attribute.Value))
                .ToArray());

            Debug.Log(string.Format("[ErrorReport] {0}: {1}\nuser: {2}, titan token: {3}, data: {4}\nbreadcrumbs: {5}\n{6}",
                type, condition, _userName, _titanToken, customData, string.Join(" | ", _breadcrumbs.ToArray()), stackTrace));
        }

        /// <summary>
        /// Debug menu test of crash reporting: indexes past the end of a list.
        /// </summary>
        public static void CauseAndroidOutOfRangeException()
        {
            var empty = new List<int>();
            Debug.Log(empty[1]);
        }
    }
}
