/*
 * Moves TPosition toward TargetT at _speed units per second each frame, maps it through _curve and
 * writes the result to the subclass's Value. ForceT jumps there at once, and TargetBool picks 0 or
 * 1.
 */
using System;
using UnityEngine;


namespace MeldeVex.Client.Assets.Scripts.Utilities.Fader
{
    public abstract class FaderBase : MonoBehaviour
    {
        #region Unity Event Handlers
        protected virtual void Start()
        {
            // If nothing has set TPosition before Start, the fader snaps to the serialized target,
            // so it starts there instead of fading in from 0.
            if (!HasInitialized)
            {
                ForceT(TargetT);
            }
        }

        protected virtual void Update()
        {
            // A speed of zero or less stops all movement; at speed 2, a change from 0 to 1 takes
            // half a second.
            if (_speed > 0 && !Mathf.Approximately(TPosition, TargetT))
            {
                TPosition = Mathf.MoveTowards(TPosition, TargetT, Time.deltaTime * _speed);
            }
        }
        #endregion

        #region Public Methods
        public void ForceT(float tPosition)
        {
            TargetT = tPosition;
            TPosition = tPosition;
        }
        #endregion

        #region Properties
        protected abstract float Value
        {
            set;
        }

        private bool HasInitialized { get; set; }

        public bool TargetBool
        {
            set { TargetT = value ? 1.0f : 0.0f; }
        }

        public float TargetT
        {
            get { return _targetT; }
            set { _targetT = value; }
        }

        protected float TPosition
        {
            get { return _tPosition; }
            set
            {
                // Any write, including one from ForceT, counts as initialised, so Start will not
                // override it.
                HasInitialized = true;
                _tPosition = value;
                Value = _curve.Evaluate(value);
            }
        }
        #endregion

        #region Fields
        [SerializeField]
        private float _speed = 1f;

        [SerializeField]
        [Range(0.0f, 1.0f)]
        private float _targetT = 0f;
        private float _tPosition = 0f;

        [SerializeField]
        AnimationCurve _curve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
        #endregion
    }
}
