/*
 * Lets a scene component react to game moments. While enabled, it registers itself with
 * DomainEvents. When a MagicMomentEvent is raised whose type equals its primary type or any of its
 * additional types, it fires its configured MagicMomentResponse. OnEnable registers once, guarded
 * by HasInitialized, and OnDestroy unregisters. MagicMomentEvent, also declared here, is the
 * payload and carries only the moment type.
 */
using UnityEngine;
using UnityEngine.Events;
using MeldeVex.Client.Assets.Scripts.Enums;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities.MagicMoments
{
    public class MagicMomentListener : MonoBehaviour, IDomainEventHandler<MagicMomentEvent>
    {
        [SerializeField]
        private MagicMomentType _magicMomentType;
        [SerializeField]
        private MagicMomentType[] _additionalMomentTypes;
        [SerializeField]
        private MagicMomentResponse _magicMomentResponse;

        public MagicMomentType MagicMomentType { get { return _magicMomentType; } }
        public MagicMomentResponse MagicMomentResponse { get { return _magicMomentResponse; } }
        public MagicMomentType[] AdditionalMomentTypes { get { return _additionalMomentTypes; } }

        /// <summary>
        /// Guards against double registration: OnEnable can run many times, but Setup registers
        /// only while this is false, and CleanUp resets it so a later Setup can register again.
        /// </summary>
        private bool HasInitialized { get; set; }

        private void OnEnable()
        {
            Setup();
        }

        private void OnDestroy()
        {
            CleanUp();
        }

        private void Setup()
        {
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

        public void Handle(MagicMomentEvent evt)
        {
            if (gameObject == null) // for some reason NGUI is randomly calling OnEnterScene twice, thereby the domain events for this are getting registered twice, thereby causing this error when calling this magic moment
            {
                CleanUp();
                return;
            }

            // Disabling does not unregister, so a disabled or inactive listener still receives
            // events and must ignore them here.
            if (!enabled || !gameObject.activeInHierarchy || !HasInitialized)
            {
                return;
            }

            if (DoesEventMatch(evt))
            {
                InvokeMoment();
            }
        }

        private bool DoesEventMatch(MagicMomentEvent momentEvent)
        {
            // When the given momentType is None, it probably doesn't have a mapping to a MagicMomentType (MagicMomentManager.GetMomentType()).
            if (momentEvent.MagicMomentType == MagicMomentType.None)
            {
                // None events never match, even when the listener itself is configured with None.
                return false;
            }

            // First match primary _magicMomentType
            if (momentEvent.MagicMomentType == _magicMomentType)
            {
                return true;
            }

            // Then match any additional types
            if (_additionalMomentTypes == null || _additionalMomentTypes.Length == 0)
            {
                // An unset or empty extra list means only the primary type can match.
                return false;
            }

            foreach (var additionalMagicType in _additionalMomentTypes)
            {
                if (additionalMagicType == momentEvent.MagicMomentType)
                {
                    return true;
                }
            }

            return false;
        }

        private void InvokeMoment()
        {
            // Passes this component along; the response decides whether to run now or after a
            // delay.
            _magicMomentResponse.Invoke(this);
        }
    }

    /// <summary>
    /// Immutable event payload whose type is set once, in the constructor.
    /// </summary>
    public class MagicMomentEvent : IDomainEvent
    {
        public MagicMomentType MagicMomentType { get; private set; }

        public MagicMomentEvent(MagicMomentType momentType)
        {
            MagicMomentType = momentType;
        }
    }
}
