/*
 * Shows a league medal as a row of sprites. The tier picks one sprite name from the UI settings
 * table, and the sub-tier says how many leading sprites get that name; the rest are blanked.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Common.Models.Tournaments.Leagues;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class TournamentLeagueMedalCell : MonoBehaviour
    {
        [SerializeField]
        private UISprite[] _medalSprites;

        public TournamentLeagueMedal Medal
        {
            set
            {
                if (value == null)
                {
                    SetTierAndSubTier(0, 0);
                }
                else
                {
                    SetTierAndSubTier((uint)value.LeagueTier, (uint)value.LeagueSubTier);
                }
            }
        }

        private void SetTierAndSubTier(uint tier, uint subTier)
        {
            // A tier past the end of the table gives an empty name, which blanks every sprite. A
            // null medal goes through 0, 0 and is blanked the same way.
            var tierSpriteName = tier < UISettings.TournamentMedalTierSprites.Length ? UISettings.TournamentMedalTierSprites[tier] : string.Empty;

            for (var i = 0; i < _medalSprites.Length; i++)
            {
                var sprite = _medalSprites[i];
                // For example, sub-tier 2 with three sprites: i = 0 and 1 get the tier name and i
                // = 2 is blanked; sub-tier 0 blanks them all.
                sprite.spriteName = i + 1 <= subTier ? tierSpriteName : string.Empty;
            }
        }
    }
}
