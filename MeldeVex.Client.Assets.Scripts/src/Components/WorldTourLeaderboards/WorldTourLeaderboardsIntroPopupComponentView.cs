/*
 * Fills the season-start popup body with a header, the current league's name and large icon, and
 * the league wedge bonus. The league name is set at once, while the icon arrives through an
 * asynchronous asset callback. That callback checks that the view and cell still exist before
 * assigning the image.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.WorldTourLeague;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class WorldTourLeaderboardsIntroPopupComponentView : View
    {
        internal const int maxPrizes = 3;

        [SerializeField] private WorldTourLeaderboardsPopupComponentLeagueCell _leagueCell;
        [SerializeField] private UILabel _leagueWedgeBonus;
        [SerializeField] private UILabel _headerLabel;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
	        get { return HardwareBackButtonSupport.Ignore; }
        }

        internal WorldTourLeague League
        {
            set
            {
                // A null league leaves the cell as it was.
                if (value != null)
                {
                    _leagueCell.Name = WorldTourLeaderboardsConstants.GetLeagueName(value);
                    WorldTourLeaderboardsAssetHelper.GetLargeLeagueIcon(value,
                        (asset) =>
                        {
                            // The icon can arrive after the popup has been destroyed, so the
                            // callback returns early in that case.
                            if (this.IsInvalidOrDestroyed() || _leagueCell == null)
                            {
                                return;
                            }

                            _leagueCell.Image = asset;
                        }
                    );
                }
            }
        }

        internal int LeagueWedgeBonus
        {
            set
            {
                // The bonus is shown as a dollar amount with no further formatting, so 250 becomes
                // "$250".
                _leagueWedgeBonus.SafeSetText(string.Format("${0}", value));
            }
        }

        internal void Init()
        {
            _headerLabel.text = "A new season is starting!";
        }
    }
}
