/*
 * Plays clips on two fixed pools of AudioSource components attached to its own GameObject, one
 * pool for sound and one for music. PlayClip takes an idle source from the group's free queue and
 * records it in InUseAudioSources under a handle. It then starts a coroutine that advances fades
 * each frame while the source plays. When playback stops for any reason, the coroutine's callback
 * removes the handle, returns the source to its queue and calls the caller's onFinished. Init must
 * run first, since it creates the pools and maps that most members use.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Audio
{
    public class AudioPlayerHost : MonoBehaviour
    {
        #region AudioReference impl.

        /// <summary>
        /// Each new instance takes the current value of a counter shared by all instances as its
        /// code and hash, so the first is 0, the next 1, and so on.
        /// </summary>
        private class ConcreteAudioReference : AudioReference
        {
            public ConcreteAudioReference() : base(NextSequenceNumber)
            {
                ++NextSequenceNumber;
            }

            private static int NextSequenceNumber = 0;
        }

        #endregion

        public enum ChannelGroup
        {
            Sound,
            Music
        }

        #region Setup

        private const string PLAYERPREFS_KEY_SOUND_ENABLED = "ENABLE_SOUND";
        private const string PLAYERPREFS_KEY_MUSIC_ENABLED = "ENABLE_MUSIC";

        [SerializeField]
        private bool _mute = false;

        [SerializeField]
        private bool _musicEnabled = true;

        [SerializeField]
        private bool _soundEnabled = true;

        /// <summary>
        /// Stored master volumes in 0..1, read through MusicVolume and SoundVolume, which report 0
        /// while muted or disabled.
        /// </summary>
        private float _musicVolume = 1;
        private float _soundVolume = 1;

        /// <summary>
        /// Every source in a group, idle or not. The free queues hold the idle subset: a source
        /// leaves its queue while it plays and is put back by the play callback.
        /// </summary>
        private List<AudioSourceWrapper> SoundSources { get; set; }

        private List<AudioSourceWrapper> MusicSources { get; set; }

        private Queue<AudioSourceWrapper> FreeSoundSources { get; set; }

        private Queue<AudioSourceWrapper> FreeMusicSources { get; set; }

        /// <summary>
        /// Maps a live handle to the source playing it. A handle is present only between a
        /// successful PlayClip and its finish callback.
        /// </summary>
        private Dictionary<AudioReference, AudioSourceWrapper> InUseAudioSources { get; set; }

        /// <summary>
        /// Last coroutine started on each source, kept so a reused handle can stop the old one;
        /// entries are overwritten, never removed.
        /// </summary>
        private Dictionary<AudioSourceWrapper, Coroutine> PlayingCoroutines { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Changing Mute does not touch sources already playing; it only changes the effective
        /// volumes read later by PlayClip and the fades.
        /// </summary>
        public bool Mute
        {
            get
            {
                return this._mute;
            }
            set
            {
                this._mute = value;
            }
        }

        public bool MusicEnabled
        {
            get
            {
                return this._musicEnabled;
            }
            // Persists the flag and resets every playing music source to the effective master
            // volume. A track started at per-clip volume 0.5 with master 1 therefore comes back at
            // 1 after toggling off and on.
            set
            {
                this._musicEnabled = value;
                SetPlayerPrefsMusicEnabled(this._musicEnabled);
                foreach (AudioSourceWrapper source in this.MusicSources)
                {
                    if (source.isPlaying)
                    {
                        source.volume = this.MusicVolume;
                    }
                }
            }
        }

        public bool SoundEnabled
        {
            get
            {
                return this._soundEnabled;
            }
            // Unlike MusicEnabled, this only persists the flag; sounds already playing keep their
            // volume.
            set
            {
                this._soundEnabled = value;
                SetPlayerPrefsSoundEnabled(this._soundEnabled);
            }
        }

        public float MusicVolume
        {
            get
            {
                // Example: a stored 0.8 reads as 0.8, but reads as 0 while Mute is true or music
                // is disabled; the stored value is kept for when both change back.
                return (!this.Mute && this.MusicEnabled) ? this._musicVolume : 0;
            }
            set
            {
                // Clamped to 0..1, so 1.5 stores 1 and -0.2 stores 0.
                this._musicVolume = Mathf.Clamp01(value);
            }
        }

        public float SoundVolume
        {
            get
            {
                return (!this.Mute && this.SoundEnabled) ? this._soundVolume : 0;
            }
            set
            {
                this._soundVolume = Mathf.Clamp01(value);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Keeps the host alive across scene loads. The source lists are built before the flags are
        /// loaded because the MusicEnabled setter enumerates MusicSources. Loading the flags
        /// through the setters also writes them straight back to PlayerPrefs.
        /// </summary>
        public void Init(int sfxSourceCount, int musicSourceCount)
        {
            DontDestroyOnLoad(this);
            this.SoundSources = this.NewAudioSourceList(sfxSourceCount);
            this.FreeSoundSources = this.NewAudioSourceQueueFromList(this.SoundSources);
            this.MusicSources = this.NewAudioSourceList(musicSourceCount);
            this.FreeMusicSources = this.NewAudioSourceQueueFromList(this.MusicSources);

            this.SoundEnabled = this.GetPlayerPrefsSoundEnabled();
            this.MusicEnabled = this.GetPlayerPrefsMusicEnabled();

            this.InUseAudioSources = new Dictionary<AudioReference, AudioSourceWrapper>(sfxSourceCount + musicSourceCount);
            this.PlayingCoroutines = new Dictionary<AudioSourceWrapper, Coroutine>(sfxSourceCount + musicSourceCount);
        }

        public AudioReference PlayClip(AudioClipWrapper clip, ChannelGroup channelGroup, float volume, bool loop, System.Action<AudioReference> onFinished, AudioReference referenceToReuseIfPossible)
        {
            WoFDebug.Assert(clip != null, "Can't play a null AudioClip!");
            
            AudioReference audioReference = null;
            Queue<AudioSourceWrapper> sourceQueue = null;
            AudioSourceWrapper source = null;
            // A handle offered for reuse keeps its identity either way. If it is still playing,
            // its source is taken over directly; otherwise a fresh source is drawn below.
            if(referenceToReuseIfPossible != null)
            {
                audioReference = referenceToReuseIfPossible;
                if(this.InUseAudioSources.ContainsKey(audioReference))
                {
                    source = this.InUseAudioSources[audioReference];
                    List<AudioSourceWrapper> localSources = this.GetAudioSources(channelGroup);
                    if(!localSources.Contains(source))
                    {
                        WoFDebug.Assert(false, "Audio reference supplied does not belong to channel group " + channelGroup);
                    }
                    // The old coroutine is ended here so it cannot re-queue this channel or
                    // remove this key while the new play is using it.
                    source.Stop();
                    this.StopCoroutine(this.PlayingCoroutines[source]);
                    // The source never went back to the free queue, so pointing sourceQueue at
                    // that queue lets the new play's callback return the source there.
                    source.clip = null;
                    sourceQueue = this.GetFreeAudioSources(channelGroup);
                }
            } 
            else 
            {
                audioReference = this.GetNewAudioReference();
            }

            if (source == null) 
            {
                sourceQueue = this.GetFreeAudioSources(channelGroup);
                source = this.GetNextFreeAudioSource(sourceQueue);
            }
            
            // No idle source: onFinished is invoked at once with a null handle and nothing is
            // registered, including a handle offered for reuse.
            if (source == null)
            {
                this.LogWarningFormatted("no source available to play audio clip ({0})", channelGroup);
                onFinished.SafeCall(null);
                return null;
            }

            this.InUseAudioSources[audioReference] = source;

            // Example: volume 0.5 on the sound group with SoundVolume 0.8 plays at 0.4. While
            // muted or disabled the master is 0, so the clip plays silently but still holds a
            // source.
            float calculatedVolume = volume * this.GetMasterVolumeForChannelGroup(channelGroup);
            
            this.PlayClipOnAudioSource(clip, source, calculatedVolume, loop, () =>
            {
                // Runs when the source stops, whether it ended or was stopped, and
                // hands the channel back to its free queue.
                this.InUseAudioSources.Remove(audioReference);
                sourceQueue.Enqueue(source);
                onFinished.SafeCall(audioReference);
            });
            
            return audioReference;
        }

        /// <summary>
        /// Only halts the source. The handle stays registered and the source stays busy until the
        /// coroutine sees the stop on its next frame and runs the callback.
        /// </summary>
        public void StopClip(AudioReference audioReference)
        {
            if (audioReference == null || !this.InUseAudioSources.ContainsKey(audioReference))
                return;
            
            AudioSourceWrapper source = this.InUseAudioSources[audioReference];
            source.Stop();
        }

        public void SetLoop(AudioReference audioReference, bool loop)
        {
            if (audioReference == null || !this.InUseAudioSources.ContainsKey(audioReference))
                return;

            AudioSourceWrapper source = this.InUseAudioSources[audioReference];
            source.loop = loop;
        }

        /// <summary>
        /// Stops each playing source in the group; cleanup and finish callbacks follow on the next
        /// frame through each source's coroutine.
        /// </summary>
        public void StopAllClips(ChannelGroup channelGroup)
        {
            this.StopAllClipsInSourceList(this.GetAudioSources(channelGroup));
        }

        /// <summary>
        /// Fades from the source's current volume to targetVolume scaled by its group's master, so
        /// target 1 with MusicVolume 0.6 ends at 0.6. The play coroutine advances the fade each
        /// frame.
        /// </summary>
        public void Fade(AudioReference audioReference, float targetVolume, float time)
        {
            if (audioReference == null || !this.InUseAudioSources.ContainsKey(audioReference))
                return;
            
            AudioSourceWrapper source = this.InUseAudioSources[audioReference];
            ChannelGroup channelGroup = this.GetGroupForSource(source);
            source.FadeRelative(0.0f, time, source.volume, targetVolume * this.GetMasterVolumeForChannelGroup(channelGroup));
        }

        /// <summary>
        /// Applies the same scaled fade to every live handle, each using the master volume of its
        /// own group.
        /// </summary>
        public void FadeAllAudio(float targetVolume, float time)
        {
            foreach (KeyValuePair<AudioReference, AudioSourceWrapper> sourceReference in this.InUseAudioSources)
            {
                ChannelGroup channelGroup = this.GetGroupForSource(sourceReference.Value);
                sourceReference.Value.FadeRelative (0.0f, time, sourceReference.Value.volume, targetVolume * this.GetMasterVolumeForChannelGroup(channelGroup));
            }
        }

        #endregion

        #region Private Methods

        private void StopAllClipsInSourceList(List<AudioSourceWrapper> sources)
        {
            foreach (AudioSourceWrapper audioSource in sources)
            {
                if (audioSource.isPlaying)
                {
                    audioSource.Stop();
                }
            }
        }

        private void PlayClipOnAudioSource(AudioClipWrapper clip, AudioSourceWrapper source, float volume, bool loop, Action onFinished)
        {
            // StartCoroutine runs the body up to its first yield before returning. So if the
            // source is not playing right after Play, the finish callback runs during this call.
            this.PlayingCoroutines[source] = this.StartCoroutine(Co_PlayClipOnAudioSource(clip, source, volume, loop, onFinished));
        }

        private IEnumerator Co_PlayClipOnAudioSource (AudioClipWrapper clip, AudioSourceWrapper source, float volume, bool loop, Action onFinished)
        {
            source.clip   = clip;
            source.loop   = loop;
            source.volume = volume;

            source.Play ();

            // While the source plays, its fade advances by each frame's time; a looping source
            // stays in this loop until it is stopped or its loop flag is cleared.
            while (source.isPlaying)
            {
                source.UpdateFade (Time.deltaTime);
                yield return null;
            }

            // The clip is released before the callback, so the callback sees an empty source ready
            // for reuse.
            source.clip = null;

            onFinished ();
        }
        
        /// <summary>
        /// The group is found by membership in the pool lists; a source in neither asserts and is
        /// treated as sound.
        /// </summary>
        private ChannelGroup GetGroupForSource(AudioSourceWrapper audioSource)
        {
            if (this.MusicSources.Contains(audioSource))
            {
                return ChannelGroup.Music;
            }
            else if (this.SoundSources.Contains(audioSource))
            {
                return ChannelGroup.Sound;
            }
            else
            {
                WoFDebug.Assert (false, "AudioSource not found in either music or sound groups");
                return ChannelGroup.Sound;
            }
        }

        private float GetMasterVolumeForChannelGroup(ChannelGroup channelGroup)
        {
            switch(channelGroup)
            {
                case ChannelGroup.Music:
                    return this.MusicVolume;
                case ChannelGroup.Sound:
                default:
                    return this.SoundVolume;
            }
        }

        /// <summary>
        /// This method and GetFreeAudioSources return null for values outside the two enum members.
        /// </summary>
        private List<AudioSourceWrapper> GetAudioSources(ChannelGroup channelGroup)
        {
            switch (channelGroup)
            {
                case AudioPlayerHost.ChannelGroup.Sound:
                    return this.SoundSources;
                case AudioPlayerHost.ChannelGroup.Music:
                    return this.MusicSources;
                default:
                    return null;
            }
        }

        private Queue<AudioSourceWrapper> GetFreeAudioSources(ChannelGroup channelGroup)
        {
            switch(channelGroup)
            {
                case AudioPlayerHost.ChannelGroup.Sound:
                    return this.FreeSoundSources;
                case AudioPlayerHost.ChannelGroup.Music:
                    return this.FreeMusicSources;
                default:
                    return null;
            }
        }

        private AudioSourceWrapper GetNextFreeAudioSource(Queue<AudioSourceWrapper> freeSources)
        {
            if (freeSources.Count > 0)
            {
                return freeSources.Dequeue();
            }
            return null;
        }

        private AudioReference GetNewAudioReference()
        {
            return new ConcreteAudioReference();
        }

        private List<AudioSourceWrapper> NewAudioSourceList(int count)
        {
            List<AudioSourceWrapper> list = new List<AudioSourceWrapper>(count);
            for (int i = 0; i < count; i++)
            {
                list.Add(this.NewAudioSource());
            }
            return list;
        }

        private Queue<AudioSourceWrapper> NewAudioSourceQueueFromList(List<AudioSourceWrapper> list)
        {
            Queue<AudioSourceWrapper> queue = new Queue<AudioSourceWrapper>(list.Count);
            for(int i = 0; i < list.Count; i++)
            {
                queue.Enqueue(list[i]);
            }
            return queue;
        }

        /// <summary>
        /// All sources are components on the host's own GameObject, and playOnAwake is switched off
        /// so none starts by itself.
        /// </summary>
        private AudioSourceWrapper NewAudioSource()
        {
            AudioSourceWrapper source = new AudioSourceWrapper(this.gameObject.AddComponent<AudioSource>());
            source.playOnAwake = false;
            source.Stop();
            return source;
        }

        /// <summary>
        /// A missing key reads as 1, so sound and music start enabled; values are stored as 1 or 0.
        /// </summary>
        private bool GetPlayerPrefsSoundEnabled()
        {
            return PlayerPrefs.GetInt(PLAYERPREFS_KEY_SOUND_ENABLED, 1) == 1;
        }

        private void SetPlayerPrefsSoundEnabled(bool allowed)
        {
            PlayerPrefs.SetInt(PLAYERPREFS_KEY_SOUND_ENABLED, allowed ? 1 : 0);
        }

        private bool GetPlayerPrefsMusicEnabled()
        {
            return PlayerPrefs.GetInt(PLAYERPREFS_KEY_MUSIC_ENABLED, 1) == 1;
        }

        private void SetPlayerPrefsMusicEnabled(bool allowed)
        {
            PlayerPrefs.SetInt(PLAYERPREFS_KEY_MUSIC_ENABLED, allowed ? 1 : 0);
        }

        private void Log(string message)
        {
        }

        private void LogFormatted(string message, params object[] args)
        {
        }

        private void LogWarning(string message)
        {
            WoFDebug.LogWarning("[AudioPlayerHost] " + message);
        }

        private void LogWarningFormatted(string message, params object[] args)
        {
            WoFDebug.LogWarningFormatted("[AudioPlayerHost] " + message, args);
        }

        #endregion
    }
}
