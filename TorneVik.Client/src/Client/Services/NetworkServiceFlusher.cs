/*
 * Switches NetworkService to deferred flushing and runs its Update at each frame's end, batching
 * that frame's High-priority requests together.
 */
using System.Collections;
using UnityEngine;

namespace TorneVik.Client.Services
{
    public class NetworkServiceFlusher : MonoBehaviour
    {
        private IEnumerator Start()
        {
            NetworkService.AutoFlush = false;
            while (true)
            {
                yield return new WaitForEndOfFrame();
                NetworkService.Update();
            }
        }
    }
}
