/*
 * Base for reward presentation sequences. It keeps the config and creates its own GameObject
 * carrying an empty MonoBehaviour, which subclasses use to start coroutines. Dispose stops those
 * coroutines and destroys the object. After that CoroutineExecutor is null, so starting further
 * coroutines would throw.
 */
using System;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView
{
    public abstract class ShowRewardBaseSequence : IDisposable
    {
        protected ShowRewardBaseSequence(ShowRewardConfig config)
        {
            this.Config = config;
            // An empty MonoBehaviour subclass is enough here because it is used only to start and stop
            // coroutines.
            this.CoroutineExecutor = new GameObject("RewardSequenceHost").AddComponent<CoroutineHost>();
        }

        protected ShowRewardConfig Config { get; set; }

        protected MonoBehaviour CoroutineExecutor { get; set; }

        private sealed class CoroutineHost : MonoBehaviour
        {
        }

        /// <summary>
        /// The null check makes repeat calls harmless. Object.Destroy takes effect at the end of
        /// the frame, but the coroutines are stopped immediately.
        /// </summary>
        public virtual void Dispose()
        {
            if (CoroutineExecutor != null)
            {
                CoroutineExecutor.StopAllCoroutines();
                UnityEngine.Object.Destroy(CoroutineExecutor.gameObject);

                CoroutineExecutor = null;
            }
        }
    }
}
