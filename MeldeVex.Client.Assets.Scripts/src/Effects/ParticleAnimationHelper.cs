/*
 * Starts a particle effect after first passing the call on to its slave helpers. It can move the
 * effect up the hierarchy and destroy it after the system's duration. Update plays it once on its
 * own when _playParticleEffect is set, and _played blocks any repeat, including after a manual
 * Play.
 */
using UnityEngine;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    public class ParticleAnimationHelper : MonoBehaviour
    {
        [SerializeField]
        private bool _playParticleEffect;
        [SerializeField]
        private bool _reparentOnPlay;
        [SerializeField]
        private bool _destroyAfterPlaying;
        [SerializeField]
        private int _reparentingLevels = 1;

        private bool _played = false;

        [SerializeField]
        private List<ParticleAnimationHelper> _slaveHelpers = new List<ParticleAnimationHelper>();

        public bool ReparentOnPlay
        {
            get
            {
                return _reparentOnPlay;
            }
            set
            {
                _reparentOnPlay = value;
            }
        }

        public bool DestroyAfterPlaying
        {
            get
            {
                return _destroyAfterPlaying;
            }
            set
            {
                _destroyAfterPlaying = value;
            }
        }

        public void AddSlaveHelper(ParticleAnimationHelper slave)
        {
            _slaveHelpers.Add(slave);
        }

        public void Play(Transform transformForReparenting = null)
        {
            _played = true;

            foreach (ParticleAnimationHelper slave in _slaveHelpers)
            {
                // Slaves receive the caller's transform, or else this object's parent, so those
                // that reparent end up under that same target whatever their own level count.
                slave.Play(transformForReparenting ?? transform.parent);
            }

            ParticleSystem particleSystem = GetComponent<ParticleSystem>();
            if (particleSystem != null)
            {
                particleSystem.Play();

                if (_reparentOnPlay)
                {
                    Transform targetTransform;
                    if (transformForReparenting == null)
                    {                        
                        targetTransform = transform.parent;
                        // Walks up _reparentingLevels steps from the parent and stops at a root.
                        // For Root/A/B/this, 1 level gives A and 2 or more give Root. The object
                        // must have a parent here.
                        for (int i = 0; i < _reparentingLevels && targetTransform.parent != null; targetTransform = targetTransform.parent, i++) { }
                    }
                    else
                    {
                        targetTransform = transformForReparenting;
                    }

                    // Assigning parent keeps the world position, so the effect stays in place but
                    // no longer follows its old parents.
                    transform.parent = targetTransform;
                }

                if (_destroyAfterPlaying)
                {
                    Destroy(this.gameObject, particleSystem.duration);
                }
            }
        }

        private void Update()
        {
            if ( _playParticleEffect
                && !_played)
            {
                Play();
            }
        }
    }
}
