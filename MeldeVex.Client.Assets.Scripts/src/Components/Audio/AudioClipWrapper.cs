/*
 * Wraps an AudioClip so callers can read its name and length even when no clip is held; subclasses
 * can swap the clip through the protected setter.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Audio
{
    public class AudioClipWrapper
    {
        private AudioClip _clip;

        public AudioClipWrapper(AudioClip audioClip)
        {
            _clip = audioClip;
        }
        
        public AudioClip clip
        {
            get { return _clip; }
            protected set { _clip = value; }
        }
        
        public virtual string name 
        { 
            // Without a clip, the name reads as null and assignments are ignored.
            get { return _clip != null ? _clip.name : null; }
            set
            {
                if(_clip != null)
                {
                    _clip.name = value;
                }
            }
        }
        
        public float length
        {
            // A missing clip reports float.MaxValue rather than zero.
            get { return _clip != null ? _clip.length : float.MaxValue; }
        }
    }
}
