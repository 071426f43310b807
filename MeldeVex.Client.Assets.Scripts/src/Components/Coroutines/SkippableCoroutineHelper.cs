using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    /// <summary>
    /// Starts skippable coroutines on a host MonoBehaviour. As with StartCoroutine, disabling or
    /// destroying the host stops them.
    /// </summary>
    public static class SkippableCoroutineHelper
    {
        /// <summary>
        /// onComplete runs when the routine has run to its end, skipped or not.
        /// </summary>
        public static SkippableCoroutine StartSkippableCoroutine(this MonoBehaviour host, IEnumerator routine, Action onComplete = null)
        {
            var skippableCoroutine = new SkippableCoroutine(routine, onComplete);
            host.StartCoroutine(skippableCoroutine.Run());
            return skippableCoroutine;
        }

        /// <summary>
        /// Runs the routines side by side; the returned coroutine finishes when all of them have,
        /// and skipping it skips them all.
        /// </summary>
        public static SkippableCoroutine StartParallelSkippableCoroutines(this MonoBehaviour host, params IEnumerator[] routines)
        {
            return host.StartSkippableCoroutine(new SkippableCoroutineJoiner(StartEach(host, routines)));
        }

        /// <summary>
        /// Runs the routines side by side; the returned coroutine finishes as soon as the first of
        /// them has, while the others go on.
        /// </summary>
        public static SkippableCoroutine StartParallelSkippableCoroutinesWaitForFirst(this MonoBehaviour host, params IEnumerator[] routines)
        {
            return host.StartSkippableCoroutine(new SkippableCoroutineWaitForAny(StartEach(host, routines)));
        }

        private static SkippableCoroutine[] StartEach(MonoBehaviour host, IEnumerator[] routines)
        {
            // A routine that is already a started skippable coroutine is waited on as it is.
            return routines.Select(routine => routine as SkippableCoroutine ?? host.StartSkippableCoroutine(routine)).ToArray();
        }
    }
}
