/*
 * Wraps one Unity AudioSource so a clip wrapper can be assigned before its audio has loaded, and
 * so volume can follow a timed fade. Play records the wish to play and starts the source only when
 * a loaded clip is present. For a managed wrapper, AudioClipReady later installs the clip and
 * starts it if Play came first and Stop did not. Fades are measured on ElapsedTime, which only
 * UpdateFade advances, so the owner must call UpdateFade each frame for a fade to take effect.
 * Assigning a clip or calling Stop resets that clock.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Audio
{
    /// <summary>
    /// Wraps one AudioSource and adds fades and playing a clip that is still loading.
    /// </summary>
    public class AudioSourceWrapper
    {
        /// <summary>
        /// Holds one fade window; both volumes are clamped to 0..1 on construction, while the start
        /// and end times are kept as given.
        /// </summary>
        private class AudioSourceWrapperFade
        {
            public AudioSourceWrapperFade (float startTime, float endTime, float startVolume, float targetVolume)
            {
                StartTime    = startTime;
                EndTime      = endTime;
                StartVolume  = startVolume;
                TargetVolume = targetVolume;
            }


            public float StartTime    { get; private set; }

            public float EndTime      { get; private set; }


            private float _targetVolume = 0;

            public float TargetVolume
            {
                get { return this._targetVolume; }
                private set { this._targetVolume = Mathf.Clamp01 (value); }
            }

            private float _startVolume = 0;

            public float StartVolume
            {
                get { return this._startVolume; }
                private set { this._startVolume = Mathf.Clamp01 (value); }
            }


            /// <summary>
            /// Volume is linear between the two end levels; for example a fade from 1 to 0 between
            /// times 2 and 4 gives 0.5 at 3 and holds 0 after 4.
            /// </summary>
            public float GetVolumeForTime (float time)
            {
                // A zero-length fade switches straight to the target volume at its start time.
                float fadeDuration = (this.EndTime - this.StartTime);

                time -= this.StartTime;
                if (fadeDuration == 0f)
                {
                    return time < 0 ? this.StartVolume : this.TargetVolume;
                }
                // Clamping holds the end levels outside the window; for a fade between times 2 and
                // 4, time 1 becomes -1, clamps to 0 and gives the start volume.
                time  = Mathf.Clamp (time, 0, fadeDuration);

                float progress = time / fadeDuration;
                
                return Mathf.Lerp (this.StartVolume, this.TargetVolume, progress);
            }
        }


        private AudioSource      _source = null;

        private AudioClipWrapper _clip   = null;
        
        /// <summary>
        /// Seconds counted by UpdateFade; Stop and any clip assignment set it back to 0.
        /// </summary>
        public float ElapsedTime { get; set; }

        private AudioSourceWrapperFade FadeInfo { get; set; }

        /// <summary>
        /// Set by Play, cleared by Stop, and read by AudioClipReady to decide whether a late load
        /// should start playback.
        /// </summary>
        private bool shouldBePlaying = false;

        public AudioSourceWrapper(AudioSource source)
        {
            this._source = source;
        }


        #region AudioSource API

        public bool playOnAwake
        {
            get
            {
                return this._source.playOnAwake;
            }
            set
            {
                this._source.playOnAwake = value;
            }
        }

        /// <summary>
        /// Reports only the underlying source, so it stays false while Play waits for a clip that
        /// is still loading.
        /// </summary>
        public bool isPlaying
        {
            get
            {
                return this._source.isPlaying;
            }
        }

        public AudioClipWrapper clip
        {
            get
            {
                return this._clip;
            }
            set
            {
                this._clip = value;

                // Any assignment, null included, drops the fade, so a fade never carries over to
                // the next clip.
                this.FadeInfo    = null;
                this.ElapsedTime = 0;
                // A clip still loading leaves the old AudioSource clip in place until
                // AudioClipReady swaps it.
                if (value != null && value.clip != null)
                {
                    this._source.clip = value.clip;
                }

                var managedClipWrapper = value as ManagedAudioClipWrapper;
                if (managedClipWrapper != null)
                {
                    managedClipWrapper.AddClipLoadedListener(AudioClipReady);
                }
            }
        }

        private void AudioClipReady(AudioClipWrapper clipWrapper)
        {
            // Ignores a load that arrives after the wrapper was given another clip.
            if (this._clip == clipWrapper)
            {
                this._source.clip = this._clip.clip;

                // Play() requested before the load is honoured once the clip arrives, unless
                // Stop() came first.
                if (this.shouldBePlaying)
                {
                    this.Play();
                }

            }
        }

        public bool loop
        {
            get
            {
                return this._source.loop;
            }
            set
            {
                this._source.loop = value;
            }
        }

        public float volume
        {
            get
            {
                return this._source.volume;
            }
            set
            {
                this._source.volume = value;
            }
        }

        public float time
        {
            get
            {
                return this._source.time;
            }
            set
            {
                this._source.time = value;
            }
        }

        public void Stop()
        {
            // Cleared first so a load arriving afterwards does not restart playback.
            this.shouldBePlaying = false;
            this.ElapsedTime = 0;
            this._source.Stop();
        }

        public void Play()
        {
            this.shouldBePlaying = true;
            if (this._clip != null && this._clip.clip != null)
            {
                this._source.Play();
            }
        }

        public void Fade(float startTime, float endTime, float startVolume, float targetVolume)
        {
            // Times are taken as absolute points on the ElapsedTime clock, unlike FadeRelative.
            this.FadeInfo = new AudioSourceWrapperFade(startTime, endTime, startVolume, targetVolume);
        }

        public void FadeRelative(float startTime, float endTime, float startVolume, float targetVolume)
        {
            // Times are shifted to the wrapper's elapsed clock, which UpdateFade advances each
            // frame while playing.
            this.FadeInfo = new AudioSourceWrapperFade(startTime + this.ElapsedTime, endTime + this.ElapsedTime, startVolume, targetVolume);
        }

        public void UpdateFade(float deltaTime)
        {
            this.ElapsedTime += deltaTime;

            if (this.FadeInfo != null)
            {
                // The fade is kept after it ends, so each update keeps writing its target volume
                // and overrides any volume set directly.
                this.volume = this.FadeInfo.GetVolumeForTime(this.ElapsedTime);
            }
        }
        #endregion
    }
}
