/*
 * Shows a capped notification count on a badge. When _setSelfActive is set, the whole object is
 * hidden at zero. The badge animation and particles play when the shown value changes, and also on
 * the first call.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Controls;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class NotificationBadgeCell : MonoBehaviour
    {
        [SerializeField]
        private UILabel _notificationBadge;

        [SerializeField]
        private UIAnimation _notificationBadgeAnimation;

        [SerializeField]
        private ParticleSystem _notificationBadgeParticleSystem;

        /// <summary>
        /// When true, the whole GameObject is active only for values above 0.
        /// </summary>
        [SerializeField]
        private bool _setSelfActive;
        
        /// <summary>
        /// Null until the first call, so the first value always counts as a change.
        /// </summary>
        private int? _displayAmount;
    
        internal void SetNotificationDisplayAmount(int value, bool playAnimation = true)
        {
            if(_setSelfActive)
            {
                gameObject.SetActive(value > 0);
            }

            // The comparison uses the previous value, before _displayAmount is overwritten. For
            // example, if 3 is shown, setting 3 plays nothing and setting 4 plays the animation.
            // This branch also requires the badge label reference to be assigned.
            if(playAnimation && _notificationBadge != null && DisplayValueChanged(value))
            {
                PlayBadgeAnimation();
            }

            _displayAmount = value;
            _notificationBadge.SafeSetActive(_displayAmount > 0);
            // The helper supplies the capped text, and a null result becomes an empty string.
            _notificationBadge.SafeSetText(NotificationBadgeHelper.GetCappedNotificationBadgeString(_displayAmount ?? 0) ?? string.Empty);
        }

        private void PlayBadgeAnimation()
        {
            // Each effect plays only if its reference is assigned, so cells can omit either one.
            if(_notificationBadgeAnimation != null)
            {
                _notificationBadgeAnimation.gameObject.SafeSetActive(true);
                _notificationBadgeAnimation.PlayIntro();
            }

            if(_notificationBadgeParticleSystem != null)
            {
                _notificationBadgeParticleSystem.Play();
            }
        }

        private bool DisplayValueChanged(int val)
        {
            return val != _displayAmount || _displayAmount == null;
        }
    }
}
