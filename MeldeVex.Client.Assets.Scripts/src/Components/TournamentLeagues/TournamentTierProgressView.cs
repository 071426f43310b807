/*
 * Shows per-tier progress bars and achieved markers, addressed by 1-based tier numbers.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.TournamentLeagues
{
    public class TournamentTierProgressView : View
    {
        [SerializeField]
        UISlider[] _tierProgressSliders;

        [SerializeField]
        UISprite[] _tierAchievedSprites;

        internal void SetProgressForTier(int tier, float progress)
        {
            // Tier numbers are 1-based: tier 1 maps to index 0, so tier 0 or a tier above the
            // array length is out of range.
            _tierProgressSliders[tier - 1].value = progress;
        }

        internal void SetAchievedForTier(int tier, bool achieved)
        {
            _tierAchievedSprites[tier - 1].gameObject.SetActive(achieved);
        }
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }
    }
}
