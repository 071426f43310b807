/*
 * Runs queued actions on one background thread and passes their completions back to Unity's main
 * thread through Update. ScheduleBackgroundWork adds a Job under a lock and signals the event. The
 * worker wakes, moves every pending job into a local queue, runs each one, and hands any
 * completion to ExecuteInMainThread. That call queues the completion, and Update later drains the
 * queue on the main thread. When UseThread is false, which is the default on WebGL, work and
 * completion run inline on the caller's thread and no queue is used.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class BackgroundWork : MonoBehaviour
{
    //thread-safe queue for pending work
    private readonly Queue<Job> _pendingJobs = new Queue<Job>();

    //work waiting to be executed on the main thread
    private readonly Queue<Action> _pendingMainThreadWork = new Queue<Action>();

    /// <summary>
    /// Lets Update check for pending work each frame without taking the lock. It is set and cleared
    /// only inside the lock on _pendingMainThreadWork.
    /// </summary>
    private volatile bool _isMainThreadWorkPending;

    /// <summary>
    /// Created once in Start. Until then it is null, so IsWorkerThread is false on every thread.
    /// </summary>
    private Thread _workThread;

    //execution control
    private readonly AutoResetEvent _workReadyEvent = new AutoResetEvent(false);

    // Set a value as to whether the work is threaded
    static bool _useThread;
    
    /// <summary>
    /// Specify whether to use the background worker thread or to do the work inline
    /// </summary>
    public static bool UseThread
    {
        get { return _useThread; }
        // This flag is static, so all instances share it. It is read on every call to Start,
        // Update, ScheduleBackgroundWork and ExecuteInMainThread, so changing it later changes how
        // those calls behave from then on.
        set { _useThread = value; }
    }

    /// <summary>
    /// Pairs the work with an optional completion. The completion is still queued for the main
    /// thread when Work throws, because the exception is caught and the loop goes on.
    /// </summary>
    private class Job
    {
        public Action Work { get; }
        public Action Completion { get; }

        public Job(Action work, Action completion)
        {
            Work = work;
            Completion = completion;
        }
    }

    /// <summary>
    /// Defaults to threaded on every platform except WebGL.
    /// </summary>
    static BackgroundWork()
    {
        // Use the thread, except if on WebGL
        _useThread = !(Application.platform == RuntimePlatform.WebGLPlayer);
    }

    /// <summary>
    /// The null check means that calling Start again creates no second thread.
    /// </summary>
    public void Start()
    {
        if (_useThread)
        {
            if (_workThread == null)
            {
                //setup worker thread
                _workThread = new Thread(() =>
                                         {
                                             // Holding the lock only while jobs are moved keeps
                                             // ScheduleBackgroundWork from blocking while a long
                                             // job runs.
                                             var localJobs = new Queue<Job>();
                                             while (true)
                                             {
                                                 try
                                                 {
                                                     // Several Set calls made before this wait count as
                                                     // one wake-up. That is why the code below drains
                                                     // every pending job rather than taking one job per
                                                     // signal.
                                                     _workReadyEvent.WaitOne();

                                                     lock (_pendingJobs)
                                                     {
                                                         while (_pendingJobs.Count > 0)
                                                         {
                                                             localJobs.Enqueue(_pendingJobs.Dequeue());
                                                         }
                                                     }

                                                     while (localJobs.Count > 0)
                                                     {
                                                         var job = localJobs.Dequeue();
                                                         try
                                                         {
                                                             job.Work();
                                                         }
                                                         catch (Exception e)
                                                         {
                                                             LogError($"Exception running background job: {e}\n for job {job}");
                                                         }
                                                         if (job.Completion != null)
                                                         {
                                                             // Goes through the queue, not a direct call, because
                                                             // IsWorkerThread is true on this thread.
                                                             ExecuteInMainThread(job.Completion);
                                                         }
                                                     }
                                                 }
                                                 catch (Exception e)
                                                 {
                                                     // Catches anything that gets past the per-job catch,
                                                     // so the loop keeps running.
                                                     LogError($"Exception running thread loop: {e}");
                                                 }
                                             }
                                         }) {IsBackground = true, Name = "TorneVikBackgroundWork"};
                // IsBackground means this endless loop does not keep the process alive at exit.
                _workThread.Start();
            }
        }
    }

    //Unity callback (main thread)
    public void Update()
    {
        if (_useThread)
        {
            if (_isMainThreadWorkPending)
            {
                // The work is copied out so that it runs without holding the lock. The worker can
                // then keep adding to the queue while these actions run.
                var localWork = new Queue<Action>();
                lock (_pendingMainThreadWork)
                {
                    while (_pendingMainThreadWork.Count > 0) localWork.Enqueue(_pendingMainThreadWork.Dequeue());

                    // The flag is cleared in the same lock as the drain, so an item added between
                    // the drain and the clear cannot be left unseen.
                    _isMainThreadWorkPending = false;
                }
                foreach (var work in localWork)
                {
                    try
                    {
                        work();
                    }
                    catch (Exception e)
                    {
                        // A throwing action is logged as a warning, and the rest of the batch
                        // still runs.
                        Debug.LogWarning($"Exception executing work on main thread: {e}");
                    }
                }
            }
        }
    }

    /// <summary>
    /// In inline mode an exception from work reaches the caller and onComplete is skipped. In
    /// threaded mode the exception is logged and the completion still runs.
    /// </summary>
    public void ScheduleBackgroundWork(Action work, Action onComplete = null)
    {
        if (_useThread)
        {
            var job = new Job(work, onComplete);
            lock (_pendingJobs)
            {
                _pendingJobs.Enqueue(job);
            }
            // The signal comes after the lock is released. If the worker is busy, the event stays
            // set and the worker picks the job up on its next wait.
            _workReadyEvent.Set();
        }
        else
        {
            // Execute inline
            work();
            onComplete?.Invoke();
        }
    }

    /// <summary>
    /// Counts only jobs the worker has not yet taken. A job already moved to the worker's local
    /// queue or still running is not counted, so this can be false while work is in progress.
    /// </summary>
    public bool HasWorkRemaining
    {
        get
        {
            var hasWork = false;
            lock (_pendingJobs)
            {
                hasWork = _pendingJobs.Count > 0;
            }

            return hasWork;
        }
    }

    public bool IsWorkerThread
    {
        get
        {
            if(_useThread) return Thread.CurrentThread == _workThread;
            else return false;
        }
    }

    /// <summary>
    /// Queues the action only on the worker thread. On any other thread it runs at once, as the
    /// main thread would.
    /// </summary>
    public void ExecuteInMainThread(Action work)
    {
        if (_useThread)
        {
            if (IsWorkerThread)
            {
                lock (_pendingMainThreadWork)
                {
                    _pendingMainThreadWork.Enqueue(work);
                    _isMainThreadWorkPending = true;
                }
            }
            else
            {
                //already on the main thread, so run it right away
                work();
            }
        }
        else
        {
            //execute inline
            work();
        }
    }

    /// <summary>
    /// On the worker thread the message is given a suffix and handed to the main thread through the
    /// queue. Assert is logged as an error, and every other type, Exception included, goes to
    /// Debug.Log.
    /// </summary>
    void Log(LogType logType,string msg)
    {
        if (IsWorkerThread)
        {
            // A null message stays null rather than becoming the suffix alone.
            if (msg != null)
            {
                msg += " - NOTE: logging from background workers is expensive and shouldn't be done in production builds";
            }

            if (logType == LogType.Error || logType == LogType.Assert)
            {
                ExecuteInMainThread(() => Debug.LogError(msg));
            }
            else if (logType == LogType.Warning)
            {
                ExecuteInMainThread(() => Debug.LogWarning(msg));
            }
            else
            {
                ExecuteInMainThread(() => Debug.Log(msg));
            }
        }
        else
        {
            if (logType == LogType.Error || logType == LogType.Assert)
            {
                Debug.LogError(msg);
            }
            else if (logType == LogType.Warning)
            {
                Debug.LogWarning(msg);
            }
            else
            {
                Debug.Log(msg);
            }
        }
    }

    /// <summary>
    /// The public wrappers only choose a LogType, so all routing between threads happens in the
    /// private overload.
    /// </summary>
    public void Log(string msg)
    {
        Log(LogType.Log,msg);
    }

    public void LogError(string msg)
    {
        Log(LogType.Error,msg);
    }

    public void LogWarning(string msg)
    {
        Log(LogType.Warning,msg);
    }
}
