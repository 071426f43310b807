/*
 * Runs queued downloads one at a time: QueueDownload appends a Download, and ProcessDownloadQueue
 * starts the head whenever nothing is in progress, clearing DownloadInProgress and starting the
 * next when the current one completes. Failed downloads are retried after a delay and finally
 * aborted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Threading;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.DownloadableContent {
    public class DownloadService : Singleton<DownloadService> {
        private const float DelayBetweenRetries = 3.0f;
        private const int MaxDownloadTries = 5;

        private readonly Queue<Download> _pendingDownloads;

        [Obsolete("Use instance property to access singleton", true)]
        public DownloadService() {
            _pendingDownloads = new Queue<Download>();
        }

        public Download DownloadInProgress {
            get;
            private set;
        }

        /// <summary>
        /// Checks the running download first, then the queue in order, returning the first URL
        /// match; null when nothing runs.
        /// </summary>
        public Download PendingDownloadForUrl(string url) {
            if (DownloadInProgress == null) {
                return null;
            }

            if (DownloadInProgress.Url == url) {
                return DownloadInProgress;
            }

            return _pendingDownloads.FirstOrDefault(pendingDownload => pendingDownload.Url == url);
        }

        /// <summary>
        /// A second call with the same URL queues a second Download.
        /// </summary>
        public Download QueueDownload(string url, bool useTemporaryStorage, string subdirectory) {
            var download = new Download(url, useTemporaryStorage, subdirectory);
            _pendingDownloads.Enqueue(download);
            ProcessDownloadQueue();

            return download;
        }

        private void ProcessDownloadQueue() {
            if (DownloadInProgress != null || _pendingDownloads.Count == 0) {
                return;
            }
            DownloadInProgress = _pendingDownloads.Dequeue();
            Download(DownloadInProgress, download => {
                DownloadInProgress = null;
                ProcessDownloadQueue();
            });
        }

        /// <summary>
        /// retry counts earlier attempts: with MaxDownloadTries 5 a failing download is tried 6
        /// times, 3 seconds apart, then aborted, which raises its finish event, and onComplete is
        /// called. The same Download is restarted on each try; onComplete runs on success or after
        /// the last failure.
        /// </summary>
        private static void Download(Download download, Action<Download> onComplete, int retry = 0) {
            DebugLog("downloading: {0}", download.Url);
            Singleton<ThreadManager>.Instance.ExecuteInMainThread(() => {
                CoEx.StartCoroutine(CoEx.Instance, download.Start(), () => {
                    if (!download.IsSuccess) {
                        WoFDebug.LogError("[Download] Error downloading " + download.Url + ": " + download.Error);
                        if (retry < MaxDownloadTries) {
                            CoEx.WaitAndCallback(CoEx.Instance, DelayBetweenRetries, () => Download(download, onComplete, retry + 1));
                        }
                        else {
                            download.Abort();
                            CoEx.SafeCall(onComplete, download);
                        }
                    }
                    else {
                        CoEx.SafeCall(onComplete, download);
                    }
                });
            });
        }

        private static void DebugLog(string message, params object[] args) {
            WoFDebug.LogFormatted("[Download] " + message, args);
        }
    }
}
