/*
 * Spins each listed light around the world up axis every frame, at _starSpinSpeed degrees per
 * second.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.Transitions.SceneCamera
{
    public class BonusTransitionStarLights : MonoBehaviour
    {
        [SerializeField]
        List<Transform> _starLights;

        [SerializeField]
        float _starSpinSpeed;

        void Update()
        {
            foreach (Transform tl in _starLights)
            {
                // Scaling by Time.deltaTime keeps the spin rate independent of frame rate;
                // rotating in world space keeps the axis fixed regardless of each light's own
                // orientation.
                tl.Rotate(Vector3.up, Time.deltaTime * _starSpinSpeed, Space.World);
            }
        }
    }
}
