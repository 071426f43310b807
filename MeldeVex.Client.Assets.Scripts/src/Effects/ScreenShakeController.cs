/*
 * Shakes a camera by overwriting its worldToCameraMatrix with random offsets built from the active
 * shake effects. Enabling the component registers it for ScreenShakeEvent domain events and
 * destroying it unregisters it. An event whose camera type matches the serialized one starts a new
 * shake. In each LateUpdate while shakes are pending, every effect adds power-scaled random
 * offsets to shared position, rotation and scale totals, and expired effects are dropped. The
 * combined TRS matrix is then multiplied onto the camera's own world-to-local matrix. Once no
 * effects remain, the camera matrix is reset and work stops until the next shake.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Effects
{
    public class ScreenShakeController : MonoBehaviour, IDomainEventHandler, IDomainEventHandler<ScreenShakeEvent>
    {
        /// <summary>
        /// With None, DoesEventMatch is always false, so this component never shakes.
        /// </summary>
        [SerializeField] private CameraType _cameraType;
        private Transform _helperTransform;
        private Camera _targetCamera;

        public Transform HelperTransform
        {
            get
            {
                // The helper is created lazily as a child, so it is destroyed along with this
                // object.
                if (_helperTransform == null)
                {
                    _helperTransform = new GameObject("math helper").transform;
                    _helperTransform.parent = transform;
                }

                return _helperTransform;
            }
        }

        public enum CameraType
        {
            None,
            UICamera,
            WorldCamera,
        }

        private Camera TargetCamera
        {
            get
            {
                if (_targetCamera == null)
                {
                    _targetCamera = GetComponent<Camera>();
                }

                return _targetCamera;
            }
        }

        private List<ShakeEffect> ShakeInstances { get; set; }

        /// <summary>
        /// Set by AddScreenShake and cleared only after the matrix reset, so one extra LateUpdate
        /// runs after the last shake ends.
        /// </summary>
        private bool Dirty { get; set; }
        private bool HasInitialized { get; set; }

        #region Monobehaviour

        #region Setup/CleanUp

        private void Awake()
        {
            ShakeInstances = new List<ShakeEffect>();
        }

        void OnEnable()
        {
            Setup();
        }

        void OnDestroy()
        {
            CleanUp();
        }

        private void Setup()
        {
            // Guards against registering twice when OnEnable fires again; disabling does not
            // unregister, so Handle filters events for inactive objects instead.
            if (!HasInitialized)
            {
                DomainEvents.RegisterDomainEventHandler(this);
                HasInitialized = true;
            }
        }

        private void CleanUp()
        {
            if (HasInitialized)
            {
                DomainEvents.UnregisterDomainEventHandler(this);
                HasInitialized = false;
            }
        }

        #endregion

        void LateUpdate()
        {
            if (Dirty)
            {
                ApplyScreenShake();
            }

        }
        #endregion

        #region Screen Shake Implementation
        private void ApplyScreenShake()
        {
            if (ShakeInstances.IsNullOrEmpty())
            {
                //clean up
                TargetCamera.ResetWorldToCameraMatrix();
                Dirty = false;
                return;
            }

            var positionShake = Vector3.zero;
            // This is the zero vector, so rotation offsets accumulate as Euler degrees from
            // nothing.
            var rotationShake = Quaternion.identity.eulerAngles;
            // A z scale of -1 matches Unity's view space, which looks down negative z while a
            // transform's matrix uses positive z forward.
            var scaleShake = new Vector3(1f, 1f, -1f);
            var dt = Time.deltaTime;

            for (var i = 0; i < ShakeInstances.Count; i++)
            {
                var shakeInstance = ShakeInstances[i];
                shakeInstance.Update(dt, ref positionShake, ref rotationShake, ref scaleShake);

                // An effect still contributes on the frame it expires; the i-- keeps the following
                // element from being skipped after RemoveAt.
                if (shakeInstance.Time <= 0)
                {
                    ShakeInstances.RemoveAt(i);
                    i--;
                }
            }

            var shakeMatrix = Matrix4x4.TRS(positionShake, Quaternion.Euler(rotationShake), scaleShake);

            //convert the matrix to this transform's local space so we can multiple it on the left
            HelperTransform.parent = null;
            // The helper is detached and given the camera's pose with unit scale, so its
            // worldToLocalMatrix leaves out any scale from this transform or its parents.
            HelperTransform.position = transform.position;
            HelperTransform.rotation = transform.rotation;
            HelperTransform.localScale = Vector3.one;
            var transformMatrix = HelperTransform.worldToLocalMatrix;
            HelperTransform.parent = transform;

            // Putting the shake on the left applies it in camera space, after the world-to-camera
            // transform.
            TargetCamera.worldToCameraMatrix = shakeMatrix * transformMatrix;
        }

        public void AddScreenShake(ScreenShakeConfig config)
        {
            // Rejecting zero or negative durations also keeps Update from dividing by a zero
            // ShakeTime.
            if (config.ShakeTime <= 0)
            {
                WoFDebug.LogWarning("invalid screen shake time: " + config.ShakeTime);
                return;
            }

            Dirty = true;
            ShakeInstances.Add(new ShakeEffect(config));
        }

        public void Handle(ScreenShakeEvent evt)
        {
            // Unity's overloaded equality reports a destroyed object as null here.
            if (gameObject == null)
            {
                //has been destroyed
                CleanUp();
            }
            else if (!enabled || !gameObject.activeInHierarchy || !HasInitialized)
            {
                return;
            }
            else if (DoesEventMatch(evt))
            {
                AddScreenShake(evt.ScreenShakeConfig);
            }
        }

        private bool DoesEventMatch(ScreenShakeEvent shakeEvent)
        {
            return _cameraType != CameraType.None && _cameraType == shakeEvent.CameraType;
        }
        #endregion

        #region Admin over Configs

        private class ShakeEffect
        {
            public ShakeEffect(ScreenShakeConfig config)
            {
                Config = new ScreenShakeConfig(config);
                Time = Config.ShakeTime;
                // Axes with a zero range skip the random calls entirely.
                UsePosition = Config.PositionRange.sqrMagnitude > 0;
                UseRotation = Config.RotationRange.sqrMagnitude > 0;
                UseScale = Config.ScaleRange.sqrMagnitude > 0;
            }

            private ScreenShakeConfig Config { get; set; }
            public float Time { get; private set; }

            private bool UsePosition { get; set; }
            private bool UseRotation { get; set; }
            private bool UseScale { get; set; }

            public void Update(float delta, ref Vector3 positionShake, ref Vector3 rotationShake, ref Vector3 scaleShake)
            {
                Time -= delta;

                // Time has already been reduced here, so an effect with this guard still expires
                // normally.
                if (Config.ShakeTime <= 0)
                {
                    return;
                }

                // Runs from 1 down to 0 over the shake; for example, ShakeTime 0.5 and 0.25 s left
                // gives 0.5, and overshoot below zero clamps to 0.
                var normalizedTime = Mathf.Clamp01(Time / Config.ShakeTime);
                var currentPower = Config.PowerCurve.Evaluate(normalizedTime);

                if (currentPower > 0)
                {

                    if (UsePosition)
                    {
                        AddRandomVectorToVector(ref positionShake, Config.PositionRange, currentPower);
                    }

                    if (UseRotation)
                    {
                        AddRandomVectorToVector(ref rotationShake, Config.RotationRange, currentPower);

                    }

                    if (UseScale)
                    {
                        AddRandomVectorToVector(ref scaleShake, Config.ScaleRange, currentPower);
                    }
                }
            }

            private void AddRandomVectorToVector(ref Vector3 targetValue, Vector3 rangeValue, float powerValue)
            {
                for (var index = 0; index < 3; index++)
                {
                    // Each axis gets range × power × a uniform value in [-0.5, 0.5], so range 2 at
                    // power 1 moves that axis by at most ±1.
                    targetValue[index] += rangeValue[index] * powerValue * UnityEngine.Random.Range(-0.5f, 0.5f);
                }
            }
        }
        #endregion
    }
}
