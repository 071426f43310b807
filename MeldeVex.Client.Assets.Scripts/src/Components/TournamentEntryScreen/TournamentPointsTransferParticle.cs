/*
 * Reward particle that shows a sprite with a points amount followed by " DOLLARS". AnimateIcon
 * plays a sound and an intro, then moves the particle from fromPos to toPos. PlayPoofingAnimation
 * plays a different sound and a poof in place. Both call onComplete only after their last
 * animation ends.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Common;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentEntryScreen
{
    public class TournamentPointsTransferParticle : RewardTransferParticle
    {
        [SerializeField]
        private UISprite _particleSprite;

        [SerializeField]
        private UILabel _pointsLabel;

        [SerializeField]
        private SingleAnimation _introAnimation;

        [SerializeField]
        private SingleAnimation _poofingAnimation;

        public void AnimateIcon(string spriteName, string points, Vector3 fromPos, Vector3 toPos, Action onComplete)
        {
            SetupSpriteAndLabel(spriteName, points);
            FromPos = fromPos;
            ToPos = toPos;
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.ShowSummaryFloatingCash);
            _introAnimation.Play(() =>
            {
                // After the intro finishes, the other AnimateIcon overload handles the move and
                // receives onComplete, so the caller is notified only at the end of the flight.
                AnimateIcon(fromPos, toPos, onComplete);
            });
        }

        public void PlayPoofingAnimation(string spriteName, string points, Action onComplete)
        {
            SetupSpriteAndLabel(spriteName, points);
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.ShowSummaryCashDrop);
            _poofingAnimation.Play(() =>
            {
                onComplete();
            });
        }

        private void SetupSpriteAndLabel(string spriteName, string points)
        {
            _particleSprite.spriteName = spriteName;
            // The points text is used exactly as given, with " DOLLARS" appended.
            _pointsLabel.text = points + " DOLLARS";
        }
    }
}
