/*
 * Medal header cell in the tier rewards list, showing a tier's medal sprite and a progress slider.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class MedalTierRewardView : View
    {
        [SerializeField]
        UISprite _medalSprite;

        [SerializeField]
        UISlider _progressSlider;

        internal string Name { set { gameObject.name = value; } }
        /// <summary>
        /// The tier number is used directly as an index into UISettings.TournamentMedalTierSprites,
        /// so it must be a valid index there.
        /// </summary>
        internal int Tier { set { _medalSprite.spriteName = UISettings.TournamentMedalTierSprites[value]; } }
        internal float Progress { set { _progressSlider.value = value; } }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
    }
}
