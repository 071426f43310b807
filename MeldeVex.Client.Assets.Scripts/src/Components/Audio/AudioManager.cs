/*
 * Front end for client audio. It resolves asset-bundle clip references through AssetService and
 * plays them on an AudioPlayerHost it creates with 10 sound and 2 music channels. Each handle
 * returned from playing an AudioClipReference is recorded in ClipToReferenceMap, and the host's
 * finish callback removes it again. That is how StopSound or StopMusic given a clip reference can
 * stop every live playback of that clip. The AudioClip and AudioClipWrapper overloads, volume and
 * toggle properties, fades and stop-all calls go straight to the host without touching that map.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Services.Asset;
using MeldeVex.Client.Assets.Scripts.Utilities;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Audio
{
    public class AudioManager : Singleton<AudioManager>
    {
        /// <summary>
        /// The error-level Obsolete attribute makes any direct new AudioManager() in source a
        /// compile error. The constructor builds the host GameObject, named after the host type's
        /// full name, and sizes its channel pools from the constants at the end of the class.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public AudioManager()
        {
            this.ClipToReferenceMap = new Dictionary<AudioClipReference, List<AudioReference>>();
            this.AudioPlayer = new GameObject(typeof(AudioPlayerHost).ToString()).AddComponent<AudioPlayerHost>();
            this.AudioPlayer.Init(SoundSourceCount, MusicSourceCount);
        }

        /// <summary>
        /// Maps each clip reference to the handles currently playing it. Entries are added in
        /// PlayClip and removed by the finish callback, and a list that becomes empty stays in the
        /// map.
        /// </summary>
        private Dictionary<AudioClipReference, List<AudioReference>> ClipToReferenceMap { get; set; }
        
        public AudioReference PlaySound(AudioClipReference clipReference, bool loop = false, float volume = 1,
                                        Action<AudioReference> onFinished = null, AudioReference referenceToReuseIfPossible = null)
        {
            return this.PlayClip(clipReference, AudioPlayerHost.ChannelGroup.Sound, loop, volume, onFinished, referenceToReuseIfPossible);
        }

        /// <summary>
        /// Stops every tracked playback of the clip on either channel, exactly as StopMusic with a
        /// clip reference does, because both go through StopClip.
        /// </summary>
        public void StopSound(AudioClipReference clipReference)
        {
            this.StopClip(clipReference);
        }
        
        public void StopSound(AudioReference audioReference)
        {
            this.StopClip(audioReference);
        }
        
        public AudioReference PlayMusic(AudioClipReference clipReference, bool loop = false, float volume = 1,
                                        Action<AudioReference> onFinished = null, AudioReference referenceToReuseIfPossible = null)
        {
            return this.PlayClip(clipReference, AudioPlayerHost.ChannelGroup.Music, loop, volume, onFinished, referenceToReuseIfPossible);
        }
        
        public void StopMusic(AudioClipReference clipReference)
        {
            this.StopClip(clipReference);
        }
        public void StopMusic(AudioReference audioReference)
        {
            this.StopClip(audioReference);
        }
        
        private AudioReference PlayClip(AudioClipReference clipReference,
                                        AudioPlayerHost.ChannelGroup channelGroup, bool loop, float volume, 
                                        Action<AudioReference> onFinished, AudioReference referenceToReuseIfPossible)
        {
            // A null wrapper from the asset lookup ends the call with null, and onFinished is not
            // invoked in that case.
            var clip = this.GetClip(clipReference);
            if (clip == null)
            {
                return null;
            }

            // Set by the finish callback. If that callback already ran before the host's PlayClip
            // returned, for example when no channel was free and the host reported a null handle,
            // nothing is recorded in the map.
            var hasFinishedEarly = false;
            var audioReference = this.AudioPlayer.PlayClip(clip, channelGroup, volume, loop,
                                                     (audioRef) =>
                                                     {
                                                         hasFinishedEarly = true;
                                                         // Removes only this handle from its clip's list,
                                                         // then forwards it to the caller's onFinished.
                                                         if (this.ClipToReferenceMap.ContainsKey(clipReference))
                                                         {
                                                             var referencesForClip = this.ClipToReferenceMap[clipReference];
                                                             if (referencesForClip.Contains(audioRef))
                                                             {
                                                                 referencesForClip.Remove(audioRef);
                                                             }
                                                         }
                                                         onFinished.SafeCall(audioRef);
                                                     },
                                                     referenceToReuseIfPossible);
            if (!hasFinishedEarly)
            {
                // Lists are created per clip on first use with capacity 1, and the handle's debug
                // identifier is set to the clip reference's string form before it is stored.
                if (!this.ClipToReferenceMap.ContainsKey(clipReference))
                {
                    this.ClipToReferenceMap[clipReference] = new List<AudioReference>(1);
                }
                audioReference.DebugIdentifier = clipReference.ToString();
                this.ClipToReferenceMap[clipReference].Add(audioReference);
            }
            return audioReference;
        }

        /// <summary>
        /// Stopping a source only halts it; the host's coroutine notices on a later frame and then
        /// runs the finish callback, so the list is not changed while it is enumerated here.
        /// </summary>
        private void StopClip(AudioClipReference clipReference)
        {
            if (this.ClipToReferenceMap.ContainsKey(clipReference))
            {
                foreach (var audioReference in this.ClipToReferenceMap[clipReference])
                {
                    this.StopClip(audioReference);
                }
            }
        }
        
        /// <summary>
        /// Looks up the clip by bundle collection, bundle name and asset path on the AssetService
        /// singleton.
        /// </summary>
        private AudioClipWrapper GetClip(AudioClipReference clipReference)
        {
            return AssetService.Instance.GetAudioClip(clipReference.BundleCollectionName, clipReference.BundleName, clipReference.AssetPath, true);
        }
        
        #region AudioPlayerHost API


        public bool Mute
        {
            get { return this.AudioPlayer.Mute; }
            set { this.AudioPlayer.Mute = value; }
        }

        public bool MusicEnabled
        {
            get { return this.AudioPlayer.MusicEnabled; }
            set { this.AudioPlayer.MusicEnabled = value; }
        }

        public bool SoundEnabled
        {
            get { return this.AudioPlayer.SoundEnabled; }
            set { this.AudioPlayer.SoundEnabled = value; }
        }

        public float MusicVolume
        {
            get { return this.AudioPlayer.MusicVolume; }
            set { this.AudioPlayer.MusicVolume = value; }
        }

        public float SoundVolume
        {
            get { return this.AudioPlayer.SoundVolume; }
            set { this.AudioPlayer.SoundVolume = value; }
        }

        /// <summary>
        /// Plays an already loaded clip on the sound channels without recording it in
        /// ClipToReferenceMap, so StopSound with a clip reference never reaches it; stop it with
        /// the returned handle or StopAllSounds.
        /// </summary>
        public AudioReference PlaySound(AudioClip clip, bool loop = false, float volume = 1, Action<AudioReference> onFinished = null, AudioReference referenceToReuseIfPossible = null)
        {
            return this.PlaySound(new AudioClipWrapper(clip), loop, volume, onFinished, referenceToReuseIfPossible);
        }

        public AudioReference PlaySound(AudioClipWrapper clip, bool loop = false, float volume = 1, Action<AudioReference> onFinished = null, AudioReference referenceToReuseIfPossible = null)
        {
            return this.AudioPlayer.PlayClip(clip, AudioPlayerHost.ChannelGroup.Sound, volume, loop, onFinished, referenceToReuseIfPossible);
        }

        public void StopAllSounds()
        {
            this.AudioPlayer.StopAllClips(AudioPlayerHost.ChannelGroup.Sound);
        }

        /// <summary>
        /// Music counterpart of the untracked overloads: stop the result with the returned handle
        /// or StopAllMusic.
        /// </summary>
        public AudioReference PlayMusic(AudioClip clip, bool loop = false, float volume = 1, Action<AudioReference> onFinished = null, AudioReference referenceToReuseIfPossible = null)
        {
            return this.PlayMusic(new AudioClipWrapper(clip), loop, volume, onFinished, referenceToReuseIfPossible);
        }

        public AudioReference PlayMusic(AudioClipWrapper clip, bool loop = false, float volume = 1, Action<AudioReference> onFinished = null, AudioReference referenceToReuseIfPossible = null)
        {
            return this.AudioPlayer.PlayClip(clip, AudioPlayerHost.ChannelGroup.Music, volume, loop, onFinished, referenceToReuseIfPossible);
        }
        
        public void StopAllMusic()
        {
            this.AudioPlayer.StopAllClips(AudioPlayerHost.ChannelGroup.Music);
        }

        public void StopClip(AudioReference audioReference)
        {
            this.AudioPlayer.StopClip(audioReference);
        }

        public void SetLoop(AudioReference audioReference, bool loop)
        {
            this.AudioPlayer.SetLoop(audioReference, loop);
        }

        public void StopAllAudio()
        {
            this.StopAllSounds();
            this.StopAllMusic();
        }

        public void Fade(AudioReference audioReference, float targetVolume, float time)
        {
            this.AudioPlayer.Fade(audioReference, targetVolume, time);
        }

        public void FadeAllAudio(float targetVolume, float time)
        {
            this.AudioPlayer.FadeAllAudio(targetVolume, time);
        }

        /// <summary>
        /// Pauses and silences Unity's global AudioListener, which affects every AudioSource, not
        /// only this manager's channels.
        /// </summary>
        public void PauseAudioListener()
        {
            AudioListener.pause = true;
            AudioListener.volume = 0;
        }

        /// <summary>
        /// Always sets the listener volume to 1, not to whatever value it had before
        /// PauseAudioListener.
        /// </summary>
        public void ResumeAudioListener()
        {
            AudioListener.pause = false;
            AudioListener.volume = 1;
        }
        #endregion

        private AudioPlayerHost AudioPlayer;
        /// <summary>
        /// Pool sizes: at most 10 sounds and 2 music tracks play at once, and a further request
        /// gets a null handle.
        /// </summary>
        private const int SoundSourceCount = 10;
        private const int MusicSourceCount = 2;
    }
}
