/*
 * Plays a firework. After a delay the object returns to its saved start position, faces
 * TargetPosition and flies there with its trail emitting. It then plays the explosion for that
 * system's duration, goes back to the start and deactivates itself. Play reactivates the object
 * and stops running coroutines first, so a second call restarts the sequence. The start is saved
 * once in Awake in local space, while TargetPosition is used in world space.
 */
using UnityEngine;
using System.Collections;
using MeldeVex.Client.Assets.Scripts.Attributes;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    public class FireworkEffect : MonoBehaviour
    {
        [SerializeField] private ParticleSystem _trailParticles;
        [SerializeField] private ParticleSystem _explosionParticles;
        [SerializeField] private float _speed = 5f;
        [SerializeField] private float _delay;
        [SerializeField] public Vector3 TargetPosition;


        public ParticleSystem TrailParticles
        {
            get { return _trailParticles; }
        }

        public float Speed
        {
            get
            {
                return _speed;
            }
        }

        public float Delay
        {
            get
            {
                return _delay;
            }
        }
        
        private Vector3 StartingLocalPosition { get; set; }

        private void Awake()
        {
            StartingLocalPosition = transform.localPosition;
        }

        [EditorButton]
        public void Play()
        {
            gameObject.SetActive(true);

            StopAllCoroutines();
            StartCoroutine(Co_Play());
        }

        private IEnumerator Co_Play()
        {
            // WaitForSeconds uses scaled time, so a timeScale of 0 holds the launch.
            yield return new WaitForSeconds(_delay);

            yield return StartCoroutine(Co_PlayMovement());

            yield return StartCoroutine(Co_PlayExplosion());

            transform.localPosition = StartingLocalPosition;
            gameObject.SetActive(false);
        }

        private IEnumerator Co_PlayMovement()
        {
            // Emission is zeroed while the object jumps back and particles from an earlier flight
            // are cleared, before the saved rate is restored and the trail restarts.
            float rate = _trailParticles.emissionRate;
            _trailParticles.emissionRate = 0f;

            transform.localPosition = StartingLocalPosition;
            transform.LookAt(TargetPosition);

            _trailParticles.Stop();
            _trailParticles.Clear();
            _trailParticles.emissionRate = rate;
            _trailParticles.Play();

            // MoveTowards never overshoots, so the distance reaches exactly 0. At Speed 5 and 0.02
            // s frames the step is 0.1 units, so 3 units takes 30 frames. With a Speed of 0 or
            // less the object never arrives.
            while (Vector3.Distance(transform.position, TargetPosition) > 0f)
            {
                transform.position = Vector3.MoveTowards(transform.position, TargetPosition, Speed * Time.deltaTime);
                yield return null;
            }

            transform.position = TargetPosition;
            _trailParticles.Stop();
        }

        private IEnumerator Co_PlayExplosion()
        {
            _explosionParticles.Play();
            yield return new WaitForSeconds(_explosionParticles.duration);
            _explosionParticles.Stop();
        }

        private void OnDrawGizmosSelected()
        {
            Gizmos.DrawLine(transform.position, TargetPosition);
        }
    }    
}
