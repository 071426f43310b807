/*
 * Clip wrapper that starts without a clip and gets it later. Callbacks registered through
 * AddClipLoadedListener wait until AudioClipLoaded sets the clip, then each runs once in
 * registration order and the list is cleared.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Audio
{
    public class ManagedAudioClipWrapper : AudioClipWrapper
    {
        private string _name;
        private List<Action<AudioClipWrapper>> AudioClipLoadedListener;
        public ManagedAudioClipWrapper()
            : base(null)
        {
            this.AudioClipLoadedListener = new List<Action<AudioClipWrapper>>();
        }

        /// <summary>
        /// Listeners added after this call wait for the next AudioClipLoaded call rather than
        /// running at once.
        /// </summary>
        public void AudioClipLoaded(AudioClip audioClip)
        {
            this.clip = audioClip;

            for (var i = 0; i < this.AudioClipLoadedListener.Count; i++)
            {
                this.AudioClipLoadedListener[i](this);
            }

            this.AudioClipLoadedListener.Clear();
        }

        public void AddClipLoadedListener(Action<AudioClipWrapper> callback)
        {
            this.AudioClipLoadedListener.Add(callback);
        }

        public override string name
        {
            get
            {
                return this._name;
            }
            set
            {
                this._name = value;
            }
        }
    }
}
