using System;
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public static class RetryHelper
    {
        /// <summary>
        /// Wait before retry n is entry n in seconds; retries past the last entry keep reusing the
        /// last value, 600.
        /// </summary>
        private static readonly int[] DefaultRetryInterval = { 3, 30, 60, 300, 600 }; // In seconds

        #region PUBLIC METHODS

        /// <summary>
        /// Runs the action up to retryCount times until its callback reports a null error;
        /// onFinished always receives the last error, null meaning success.
        /// </summary>
        public static void OperationWithRetry(Action<Action<Error>> action, int retryCount = 5, Action<Error> onFinished = null, bool suppressErrorAlert = false)
        {
            CoEx.Instance.StartCoroutine(CO_OperationWithRetry(action, retryCount, onFinished, suppressErrorAlert));
        }

        #endregion PUBLIC METHODS

        #region PRIVATE METHODS

        private static IEnumerator CO_OperationWithRetry(Action<Action<Error>> action, int retryCount, Action<Error> onFinished, bool suppressErrorAlert)
        {
            Error error = null;

            int currentRetry = 0;
            // A do-while loop, so the action runs once even when retryCount is zero or negative.
            do
            {
                // reset waitingForCallback
                var waitingForCallback = true;

                // call the passed in action
                action(err =>
                {
                    // The callback may arrive on a later frame; the loop below polls this captured
                    // flag, so an action that never calls back leaves the coroutine waiting
                    // forever.
                    error = err;

                    if (error != null)
                    {
                        // currentRetry + 1 is the attempt number, e.g. the first failure logs 1.
                        WoFDebug.LogError(string.Format("********** RETRIED {0} TIMES, FAILED REASON: {1}. **********", currentRetry + 1, error.Message), null);
                    }

                    waitingForCallback = false;
                });

                // wait for action callback to return
                while (waitingForCallback)
                    yield return null;

                // before retrying, we wait
                if (error != null)
                {
                    // Waits are 3, 30, 60, 300, 600 seconds for retries 0 to 4, and no wait follows
                    // the last attempt, so with the default count of 5 a run that always fails
                    // waits 393 seconds before reporting.
                    if (currentRetry + 1 < retryCount)
                        yield return new WaitForSeconds(GetNextRetryInterval(currentRetry));
                    ++currentRetry;
                }
            } while (currentRetry < retryCount && error != null);

            // This retry operation failed. Nothing else we can do.
            if (error != null && !suppressErrorAlert)
            {
                // The player-facing failure event is raised only once every attempt has failed,
                // never for a failure that a later retry recovered.
                DomainEvents.Raise(new NetworkRequestFailEvent(error, null));
            }

            CoEx.SafeCall(onFinished, error);
        }

        private static int GetNextRetryInterval(int currentRetry)
        {
            // Clamping the index lets retryCount exceed the table length without an out-of-range
            // read.
            int safeRetryCount = Math.Min(DefaultRetryInterval.Length - 1, currentRetry);
            return DefaultRetryInterval[safeRetryCount];
        }

        #endregion PRIVATE METHODS
    }
}
