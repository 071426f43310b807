/*
 * A timed wait that can be cut short. The base MoveNext continues while Elapsed <= Seconds, so
 * Skip sets Elapsed one past the target; setting it equal would allow one more step. For Seconds =
 * 3, Skip makes Elapsed 4, and 4 <= 3 is false.
 */
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public class SkippableWaitForSeconds : UnskippableWaitForSeconds, IEnumerator, ISkippableCoroutineEnumerator
    {
        #region Constructors
        public SkippableWaitForSeconds(WaitForSeconds wfs)
            : base(wfs) {}

        public SkippableWaitForSeconds(float seconds)
            : base(seconds) {}
        #endregion

        #region ISkippableCoroutineEnumerator Implementation
        public bool Skip()
        {
            Elapsed = Seconds + 1;
            return false;
        }

        public string GetDebugState()
        {
            return string.Format("{0}({1}, {2})", GetType().ShortenedName(), Elapsed, Seconds);
        }
        #endregion
    }
}
