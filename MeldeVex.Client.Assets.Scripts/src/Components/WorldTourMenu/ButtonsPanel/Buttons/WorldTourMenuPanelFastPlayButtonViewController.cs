/*
 * Fast Play button. Pressing it builds a deep link to the fast tournament menu that carries the
 * configured tier id, and it opens the link only after the deep link service reports it valid. The
 * badge is always zero.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.DeepLink;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelFastPlayButtonViewController : WorldTourMenuPanelButtonViewController
    {
        public WorldTourMenuPanelFastPlayButtonViewController()
        {
        }

        public override string FeatureName
        {
            get { return "Fast Play"; }
        }

        public override int FeatureLevelGate
        {
            get { return GameConfigurations.FastPlay.UnlockLevel; }
        }

        public override string ButtonIconSpriteName
        {
            get { return "tab_icon_fastplay"; }
        }

        public override int BadgeCount
        {
            get { return 0; }
        }

        public override void GoToFeature()
        {
            var deepLink = GetDeepLinkUrl();
            // Validation reports through a callback; an invalid link is dropped, and the press
            // then does nothing.
            DeepLinkService.Instance.ValidateDeepLink(deepLink, valid =>
            {
                if (valid)
                {
                    DeepLinkService.Instance.OpenDeepLinkUri(deepLink);
                }
            });
        }

        private string GetDeepLinkUrl()
        {
            // Setting Query replaces any query on the base link. With a configured tier id of 3,
            // the query becomes the TierId key, an equals sign and 3.
            var uriBuilder = new UriBuilder(DeepLinks.OpenFastTournamentMenu)
            {
                Query = string.Format("{0}={1}", DeepLinks.QueryKeys.TierId,
                GameConfigurations.WorldTourButtonsPanel.FastPlayButtonTierId)
            };

            return uriBuilder.ToString();
        }
    }
}
