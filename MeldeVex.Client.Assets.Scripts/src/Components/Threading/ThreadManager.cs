/*
 * Runs work on one background thread and passes results back to Unity's main thread. The
 * constructor creates a host GameObject that lives across scene loads; its coroutine takes at most
 * one queued main-thread job each frame. It also starts a worker thread that waits on an
 * AutoResetEvent, moves every pending job into a local queue under a lock, and runs the jobs in
 * order. ScheduleBackgroundWork enqueues a job and signals the event. A job's completion runs
 * either on the worker or, through ExecuteInMainThread, on the host's queue. Main-thread detection
 * depends on the thread recorded in the host's Awake.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.Threading
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using TorneVik.Common;

    public class ThreadManager : Singleton<ThreadManager>
    {
        private class ThreadManagerHost : MonoBehaviour
        {
            /// <summary>
            /// Background threads add to this queue while the coroutine removes from it, so every
            /// Enqueue and Dequeue takes a lock on the queue itself.
            /// </summary>
            private readonly Queue<ThreadManager.Job> _jobsForMainThread = new Queue<ThreadManager.Job>();

            public System.Threading.Thread MainThread { get; private set; }

            private void Awake()
            {
                // Unity calls Awake on its main thread, and it does so during AddComponent in the
                // ThreadManager constructor, so this thread becomes the reference for
                // IsMainThread.
                this.MainThread = System.Threading.Thread.CurrentThread;
            }

            /// <summary>
            /// The loop runs at most one job per frame, then yields null to resume on the next
            /// frame; five queued jobs therefore take five frames.
            /// </summary>
            private System.Collections.IEnumerator Start()
            {
                while (true)
                {
                    ThreadManager.Job job = null;
                    // The try covers only the dequeue and the job, and the yield stays outside it,
                    // because C# forbids yield inside a try with a catch. An exception escaping an
                    // iterator would end the coroutine for good.
                    try
                    {
                        lock (this._jobsForMainThread)
                        {
                            // Only the dequeue is done under the lock; the job itself runs outside
                            // it, so other threads can keep queueing while a long job runs.
                            job = ((this._jobsForMainThread.Count <= 0) ? null : this._jobsForMainThread.Dequeue());
                        }
                        if (job != null)
                        {
                            WoFDebug.Profiler.BeginSample("CUSTOM: ThreadManagerHost.Start(): run job (" + job.Identifier + ")");
                            job.Work.SafeCall();
                            WoFDebug.Profiler.EndSample();
                            this.Log("ThreadManagerHost: finished job " + job, new object[0]);
                        }
                    }
                    catch (Exception e)
                    {
                        this.LogError(string.Concat(new object[]
                        {
                            "ThreadManagerHost: error running job: ",
                            e.Message,
                            "(",
                            e,
                            ") ",
                            (job != null) ? ("\n" + job) : "(no job)"
                        }), new object[0]);
                    }
                    yield return null;
                }
            }

            /// <summary>
            /// This is the producer side and may be called from any thread; the job is run later by
            /// the Start coroutine.
            /// </summary>
            public void ExecuteInMainThread(Action action, string identifier, string origStackTrace)
            {
                lock (this._jobsForMainThread)
                {
                    this._jobsForMainThread.Enqueue(new ThreadManager.Job(action, identifier, origStackTrace));
                }
            }

            public bool IsMainThread()
            {
                return System.Threading.Thread.CurrentThread == this.MainThread;
            }

            public int ActionCount
            {
                get
                {
                    return this._jobsForMainThread.Count;
                }
            }

            public void Log(string msg, params object[] args)
            {
            }

            public void LogError(string msg, params object[] args)
            {
                this.Log(LogType.Error, msg, args);
            }

            public void LogWarning(string msg, params object[] args)
            {
            }

            /// <summary>
            /// Off the main thread, a note is added to the message and the actual log call is
            /// queued for the main thread along with the current stack trace. On the main thread
            /// the message is logged at once. Assert and Error share the error path.
            /// </summary>
            private void Log(LogType logType, string msg, params object[] args)
            {
                msg = "[THREADING] " + msg;
                if (!this.IsMainThread())
                {
                    msg += " - NOTE: logging from background workers is expensive and shouldn't be done in production builds";
                    if (logType == LogType.Assert || logType == LogType.Error)
                    {
                        // The closure captures msg after the note was appended, so the deferred
                        // log includes it.
                        this.ExecuteInMainThread(delegate
                        {
                            WoFDebug.LogErrorFormatted(msg, args);
                        }, "Log", Environment.StackTrace);
                    }
                    else if (logType == LogType.Warning)
                    {
                        this.ExecuteInMainThread(delegate
                        {
                            WoFDebug.LogWarningFormatted(msg, args);
                        }, "Log", Environment.StackTrace);
                    }
                    else
                    {
                        this.ExecuteInMainThread(delegate
                        {
                            WoFDebug.LogFormatted(msg, args);
                        }, "Log", Environment.StackTrace);
                    }
                    return;
                }
                WoFDebug.Profiler.BeginSample("CUSTOM: ThreadManager.Log()");
                if (logType == LogType.Assert || logType == LogType.Error)
                {
                    WoFDebug.LogErrorFormatted(msg, args);
                }
                else if (logType == LogType.Warning)
                {
                    WoFDebug.LogWarningFormatted(msg, args);
                }
                else
                {
                    WoFDebug.LogFormatted(msg, args);
                }
                WoFDebug.Profiler.EndSample();
            }
        }

        /// <summary>
        /// A unit of work plus the labels used in error logs and in the call-stack listing.
        /// </summary>
        private class Job
        {
            public Action Work { get; private set; }

            public string Identifier { get; private set; }

            public string StackTrace { get; private set; }

            public Job(Action work, string identifier = null, string stacktrace = null)
            {
                this.Work = work;
                this.Identifier = identifier;
                // The stack trace at construction comes first, followed by any trace passed in.
                // For a completion forwarded from the worker, this gives the worker's forwarding
                // point followed by the original scheduling point.
                this.StackTrace = Environment.StackTrace + "\n" + (stacktrace ?? string.Empty);
            }

            public override string ToString()
            {
                return base.ToString() + "(" + this.Identifier + "):\n" + this.StackTrace;
            }
        }

        /// <summary>
        /// Work for the worker thread, with an optional completion and a flag that chooses the
        /// thread the completion runs on. Passing null as the trace records only the scheduling
        /// call's stack.
        /// </summary>
        private class AsyncJob : ThreadManager.Job
        {
            public Action Completion { get; private set; }

            public bool ExecuteCompletionInMainThread { get; private set; }

            public AsyncJob(Action work, Action completion, bool executeCompletionInMainThread, string identifier = null) : base(work, identifier, null)
            {
                this.Completion = completion;
                this.ExecuteCompletionInMainThread = executeCompletionInMainThread;
            }
        }

        /// <summary>
        /// There is a single worker, so background jobs never overlap and run in the order they
        /// were scheduled.
        /// </summary>
        private readonly Thread _workThread;

        private readonly System.Collections.Generic.Queue<AsyncJob> _pendingJobs = new System.Collections.Generic.Queue<AsyncJob>();
        /// <summary>
        /// Several Set calls made before the worker waits collapse into one wake-up. This is why
        /// the worker drains every pending job each time it wakes.
        /// </summary>
        private readonly AutoResetEvent _workReadyEvent = new AutoResetEvent(false);
        private ThreadManager.ThreadManagerHost Host { get; set; }

        public int BackgroundJobCount
        {
            get
            {
                return this._pendingJobs.Count;
            }
        }

        public int MainThreadJobCount
        {
            get
            {
                return this.Host.ActionCount;
            }
        }

        /// <summary>
        /// The pending jobs are copied under the lock, and their strings are built outside it to
        /// keep the lock short.
        /// </summary>
        public List<string> BackgroundJobCallStacks
        {
            get
            {
                List<string> callStacks = new List<string>();
                ThreadManager.AsyncJob[] pendingJobs;
                lock (this._pendingJobs)
                {
                    pendingJobs = this._pendingJobs.ToArray<ThreadManager.AsyncJob>();
                }
                for (int i = 0; i < pendingJobs.Length; i++)
                {
                    ThreadManager.AsyncJob asyncJob = pendingJobs[i];
                    callStacks.Add(asyncJob.ToString());
                }
                return callStacks;
            }
        }

        /// <summary>
        /// Marking the constructor obsolete with error set to true turns direct constructor calls
        /// in other code into compile errors, pointing callers to the singleton instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public ThreadManager()
        {
            // Creating a GameObject is a Unity call that has to happen on the main thread, so the
            // first access to this manager must come from there.
            this.Host = new GameObject("ThreadManagerHost").AddComponent<ThreadManager.ThreadManagerHost>();
            // Keeps the host alive across scene loads, so main-thread jobs keep being drained.
            UnityEngine.Object.DontDestroyOnLoad(this.Host);
            this._workThread = new Thread(delegate()
            {
                // This local queue belongs to the worker thread alone and is reused on every pass,
                // so it needs no lock.
                Queue<ThreadManager.AsyncJob> queue = new Queue<ThreadManager.AsyncJob>();
                while (true)
                {
                    try
                    {
                        this._workReadyEvent.WaitOne();
                        lock (this._pendingJobs)
                        {
                            // Everything pending is moved out while the lock is held. Jobs then
                            // run without the lock, so ScheduleBackgroundWork never waits on a
                            // running job.
                            while (this._pendingJobs.Count > 0)
                            {
                                queue.Enqueue(this._pendingJobs.Dequeue());
                            }
                        }
                        while (queue.Count > 0)
                        {
                            ThreadManager.AsyncJob asyncJob = queue.Dequeue();
                            try
                            {
                                // Each job has its own catch, so one failure does not skip the
                                // jobs behind it, and its completion still runs afterwards.
                                asyncJob.Work.Invoke();
                            }
                            catch (Exception ex)
                            {
                                this.Host.LogError(string.Concat(new object[]
                                {
                                    "Exception running background job: ",
                                    ex,
                                    "\n for job ",
                                    asyncJob
                                }), new object[0]);
                            }
                            if (asyncJob.Completion != null)
                            {
                                if (asyncJob.ExecuteCompletionInMainThread)
                                {
                                    // The worker is never the main thread, so this call always
                                    // queues the completion on the host instead of running it
                                    // here.
                                    this.ExecuteInMainThread(asyncJob.Completion, asyncJob.Identifier, asyncJob.StackTrace);
                                }
                                else
                                {
                                    asyncJob.Completion.Invoke();
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The outer catch keeps the loop alive, so the worker goes back to waiting
                        // instead of ending.
                        this.Host.LogError("Exception running thread loop: " + ex, new object[0]);
                    }
                }
            })
            {
                // As a background thread, the worker does not keep the process running on its own.
                IsBackground = true
            };
            this._workThread.Start();
        }

        /// <summary>
        /// Wakes the worker without adding a job, so it drains whatever is already pending.
        /// </summary>
        public void __AwakenQueue()
        {
            this._workReadyEvent.Set();
        }

        public void Init()
        {
        }

        public void ScheduleBackgroundWork(Action work, Action onComplete, bool runOnCompleteInMainThread = true, string jobIdentifier = "")
        {
            AsyncJob job = new ThreadManager.AsyncJob(work, onComplete, runOnCompleteInMainThread, jobIdentifier);
            lock (this._pendingJobs)
            {
                this._pendingJobs.Enqueue(job);
            }
            this._workReadyEvent.Set();
        }

        public bool IsMainThread()
        {
            return this.Host.IsMainThread();
        }

        /// <summary>
        /// On the main thread the work runs at once, on the caller's stack, and any exception goes
        /// to the caller. From other threads it is queued and runs on a later frame.
        /// </summary>
        public void ExecuteInMainThread(Action work, string identifier = null, string originalStackTrace = null)
        {
            if (this.IsMainThread())
            {
                WoFDebug.Profiler.BeginSample("CUSTOM: ThreadManager.ExecuteInMainThread()::work()");
                work.Invoke();
                WoFDebug.Profiler.EndSample();
                return;
            }
            this.Host.ExecuteInMainThread(work, identifier, originalStackTrace);
        }
    }
}
