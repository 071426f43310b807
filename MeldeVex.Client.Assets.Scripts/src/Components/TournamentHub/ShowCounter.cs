/*
 * One show slot in the tournament hub: the texture and background are greyed out until the show is
 * played, and the score label counts up to a dollar amount, showing "NO SCORE" for a missing or
 * zero score.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentHub
{
    public class ShowCounter : MonoBehaviour
    {
        [SerializeField]
        private UITexture _texture;

        [SerializeField]
        private Material _notPlayedMaterial;

        [SerializeField]
        private UISprite _showCounterBackground;

        [SerializeField]
        private UILabel _score;

        [SerializeField]
        private Color _disabledBackgroundColor;

        /// <summary>
        /// Starts with the disabled background colour until Played is set.
        /// </summary>
        private void Awake()
        {
            if (_showCounterBackground != null)
            {
                _showCounterBackground.color = _disabledBackgroundColor;
            }
        }

        public bool Played
        {
            set
            {
                if (_texture != null)
                {
                    _texture.color = value ? Color.white : UISettings.GreyOut;
                    // A played show clears the material so the texture draws normally; an unplayed
                    // one uses the not-played material with the grey tint.
                    _texture.material = value ? null : _notPlayedMaterial;
                }

                if (_showCounterBackground != null)
                {
                    _showCounterBackground.color = value ? Color.white : _disabledBackgroundColor;
                }
            }
        }

        public void UpdateScore(long? score, bool playAnimation = true, Action onComplete = null)
        {
            // A null score becomes 0, which the label shows as the custom "NO SCORE" text.
            int intScore = score.HasValue ? (int)score.Value : 0;
            DecimalExtensions.CurrencyFormatSettings settings = new DecimalExtensions.CurrencyFormatSettings(
                DecimalExtensions.CurrencyFormatLength.Medium,
                CurrencySymbolType.DollarSign,
                true,
                0);
            // With playAnimation false the counter is meant to jump straight to the value;
            // onComplete is passed on to the label update.
            _score.UpdateTextWithMorphCounter(intScore, playAnimation, onComplete, customZeroText: "NO SCORE", customCurrencyFormatSettings: settings);
        }

        public bool ScoreIsVisible
        {
            set
            {
                _score.gameObject.SafeSetActive(value);
            }
        }
    }
}
