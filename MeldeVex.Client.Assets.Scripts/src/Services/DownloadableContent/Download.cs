/*
 * Fetches one zip archive over HTTP with Unity's WWW, unpacks it on a background thread and
 * reports the target folder through DownloadFinishedHandler. Start is a coroutine on the main
 * thread; when the request ends it copies the WWW's error, done flag and progress into a WWWState
 * and disposes the WWW, so IsDone, Error and Progress read the live request while it runs and the
 * snapshot afterwards. ProcessBytesAsync hands unpacking to the ThreadManager and returns to the
 * main thread to raise the event.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Threading;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Client.Services;
using TorneVik.Common;
using Thread = System.Threading.Thread;

namespace MeldeVex.Client.Assets.Scripts.Services.DownloadableContent {
    public class Download {
        public delegate void DownloadFinished(string localPath);

        public event DownloadFinished DownloadFinishedHandler;

        private readonly bool _useTemporaryStorage;
        private readonly string _subdirectory;
        private readonly string _url;

        internal Download(string url, bool useTemporaryStorage, string subdirectory) {
            _url = url;
            _useTemporaryStorage = useTemporaryStorage;
            _subdirectory = subdirectory;
            wwwState = new WWWState();
        }

        private WWW www { get; set; }
        private WWWState wwwState { get; set; }

        public string Url {
            get {
                return _url;
            }
        }

        public bool Started { get; private set; }

        private string LocalPath { get; set; }

        /// <summary>
        /// Also turns false after an unpacking failure, because that failure is appended to the
        /// snapshot's error.
        /// </summary>
        public bool IsSuccess {
            get {
                return Error == null;
            }
        }

        public bool IsDone {
            get {
                return www != null ? www.isDone : wwwState.isDone;
            }
        }

        public string Error {
            get {
                return www != null ? www.error : wwwState.error;
            }
        }

        /// <summary>
        /// Reported as 1 once done, whatever the request last showed.
        /// </summary>
        public float Progress {
            get {
                return IsDone ? 1.0f : www != null ? www.progress : wwwState.progress;
            }
        }

        /// <summary>
        /// On a download error this logs and stops without raising DownloadFinishedHandler;
        /// DownloadService then retries or aborts.
        /// </summary>
        internal IEnumerator Start() {
            Started = true;
            www = new WWW(Url);

            yield return www;

            // The bytes are read before Dispose, and the state is snapshotted so the properties
            // keep working once www is null.
            byte[] buffer = www.bytes;
            wwwState = new WWWState(www);
            www.Dispose();
            www = null;

            if (Error != null) {
                WoFDebug.LogError("[Download] Error downloading " + Url + ": " + Error);
                yield break;
            }

            ProcessBytesAsync(buffer, OnDownloadFinished);
        }

        /// <summary>
        /// Raises DownloadFinishedHandler without further work; if unpacking never ran, LocalPath
        /// is still null and listeners receive null.
        /// </summary>
        internal void Abort() {
            OnDownloadFinished();
        }

        /// <summary>
        /// Runs on a worker thread: writes the buffer to LocalPath plus ".zip", extracts it into
        /// LocalPath with lzip and deletes the zip whatever happened. Failures are kept in
        /// thrownException rather than thrown, so the clean-up and the main-thread callback below
        /// still run.
        /// </summary>
        private void ProcessBytesAsync(byte[] buffer, Action onComplete) {
            Singleton<ThreadManager>.Instance.ScheduleBackgroundWork(() => {
                string rootDirectory = IOUtility.DirectoryPathForUrl(string.Empty, _useTemporaryStorage, _subdirectory);
                LocalPath = IOUtility.DirectoryPathForUrl(Url, _useTemporaryStorage, _subdirectory);
                string directoryPath = rootDirectory;
                string unpackedPath = LocalPath;

                if (!IOUtility.DirectoryExistsAtPath(rootDirectory)) {
                    Log("creating directory " + rootDirectory);
                    Directory.CreateDirectory(rootDirectory);
                }

                if (directoryPath != rootDirectory && !IOUtility.DirectoryExistsAtPath(directoryPath)) {
                    Log("creating directory " + directoryPath);
                    Directory.CreateDirectory(directoryPath);
                }

                Log("download complete, unpacking: " + Url + " to " + unpackedPath);

                string zipPath = unpackedPath + ".zip";

                Exception thrownException = null;

                try {
                    if (File.Exists(zipPath)) {
                        File.Delete(zipPath);
                    }

                    File.WriteAllBytes(zipPath, buffer);
                    // Dropping the reference lets the downloaded bytes be collected during
                    // extraction.
                    buffer = null;

                    int[] result = new int[1];
                    // lzip returning 1 means success; -1, -2, -3 and any other value become
                    // exceptions naming the failed step.
                    var code = lzip.decompress_File(zipPath, unpackedPath, result, null, null);
                    switch (code) {
                        case 1:
                            break;

                        case -1:
                            thrownException = new Exception("lzip: could not initialize zip archive.");
                            break;

                        case -2:
                            thrownException = new Exception("lzip: failed reading content info.");
                            break;

                        case -3:
                            thrownException = new Exception("lzip: failed extraction.");
                            break;

                        default:
                            thrownException = new Exception("lzip: unknown error " + code);
                            break;
                    }
                }
                catch (Exception e) {
                    thrownException = e;
                }
                finally {
                    if (File.Exists(zipPath)) {
                        File.Delete(zipPath);
                    }
                }

                if (thrownException == null) {
                    if (unpackedPath != LocalPath) {
                        try {
                            Directory.Move(unpackedPath, LocalPath);
                            Log("unpacked " + _url + " to " + unpackedPath + ", moved to " + LocalPath);
                        }
                        catch (Exception e) {
                            LogError("error moving unpacked data (" + _url + ") from " + unpackedPath + " to " + LocalPath + ": " + e);
                            thrownException = e;
                        }
                    }
                    else {
                        Log("unpacked " + _url + " to " + unpackedPath);
                    }
                }

                // The error is appended to the snapshot: a null error becomes ", " plus the
                // exception text, which makes Error non-null and IsSuccess false; partial output
                // folders are deleted.
                if (thrownException != null) {
                    LogError("Error unpacking object from " + _url + " (" + zipPath + ") to " + LocalPath + ": " + thrownException);
                    wwwState.error += ", " + thrownException;
                    RemoveDirectories(unpackedPath, LocalPath);
                }

                // The completion event is raised on the main thread, not the worker.
                Singleton<ThreadManager>.Instance.ExecuteInMainThread(() => CoEx.SafeCall(onComplete));
            }, null, false, "Download.ProcessBytesAsync()");
        }

        /// <summary>
        /// Deletes each existing folder recursively; a failure is logged and the remaining paths
        /// are still tried.
        /// </summary>
        private void RemoveDirectories(params String[] paths) {
            foreach (var path in paths) {
                try {
                    if (Directory.Exists(path)) {
                        Directory.Delete(path, true);
                    }
                }
                catch (Exception e) {
                    LogError("Error deleting directory " + path + ": " + e);
                }
            }
        }

        private void Log(String msg) {
        }

        /// <summary>
        /// Routed through the main thread, since it is also called from the background worker.
        /// </summary>
        private void LogError(String msg) {
            Singleton<ThreadManager>.Instance.ExecuteInMainThread(() => WoFDebug.LogError("[Download] " + msg));
        }



        private void OnDownloadFinished() {
            if (DownloadFinishedHandler != null)
                DownloadFinishedHandler.Invoke(LocalPath);
        }

        /// <summary>
        /// Copy of a finished WWW's state kept after the WWW is disposed; the parameterless form
        /// stands for a download not yet started.
        /// </summary>
        class WWWState {
            public WWWState(WWW www) {
                error = www.error;
                isDone = www.isDone;
                progress = www.progress;
            }

            public WWWState() {
                error = null;
                isDone = false;
                progress = 0;
            }

            public string error { get; set; }
            public bool isDone { get; set; }
            public float progress { get; set; }
        }
    }
}
