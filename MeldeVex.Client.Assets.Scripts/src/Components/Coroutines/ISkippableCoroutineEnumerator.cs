/*
 * Extends IEnumerator with Skip, which SkippableCoroutine calls on its nested steps, and with
 * GetDebugState for tracing.
 */
using System.Collections;

namespace MeldeVex.Client.Assets.Scripts.Components.Coroutines
{
    public interface ISkippableCoroutineEnumerator : IEnumerator
    {
        bool Skip();
        string GetDebugState();
    }
}
