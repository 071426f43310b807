/*
 * Base for reward moment screens. Write-only properties fill the name, title and dismiss labels,
 * and intro and outro hand every entry of _uiAnimations to UIAnimation together. The hardware back
 * button is ignored, and OnDismissButtonPressed raises DismissButtonPressed, which
 * RewardMomentViewControllerBase listens to while the view is shown.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public abstract class RewardMomentViewBase : View
    {
        [SerializeField]
        UILabel _nameLabel;

        [SerializeField]
        UILabel _titleLabel;

        [SerializeField]
        UILabel _dismissButtonLabel;

        [SerializeField]
        UIAnimation[] _uiAnimations;

        internal event EventHandler DismissButtonPressed;

        internal string RewardName { set { _nameLabel.text = value; } }

        internal string Title { set { _titleLabel.text = value; } }

        internal string DismissButtonText { set { _dismissButtonLabel.text = value; } }

        public override void PlayIntroAnimations(Action onComplete)
        {
            UIAnimation.PlayIntrosTogether(onComplete, _uiAnimations);
        }

        public override void PlayOutroAnimations(Action onComplete)
        {
            UIAnimation.PlayOutrosTogether(onComplete, _uiAnimations);
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        public void OnDismissButtonPressed()
        {
            // The event is raised only when a handler is attached, and it always passes null event
            // args, so handlers must not read eventArgs.
            if (DismissButtonPressed != null)
            {
                DismissButtonPressed(this, null);
            }
        }
    }
}
