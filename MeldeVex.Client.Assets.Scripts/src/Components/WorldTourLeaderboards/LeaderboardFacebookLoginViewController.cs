/*
 * Fills the leaderboard Facebook login prompt with the reward for logging in. After the inherited
 * appear handling runs, it turns the first configured login award into a reward and looks up that
 * commodity's sprite name. It then writes a sentence naming the award's count and name into the
 * view's label, and sets the icon.
 */
using System;
using UnityEngine;

using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards
{
    public class LeaderboardFacebookLoginViewController : FacebookLoginViewController
    {
        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();

            // Only the first configured login award is advertised; an empty LoginAwards list
            // throws here.
            var award = GameConfigurations.Facebook.LoginAwards[0].ToReward();
            // The icon is looked up by commodity key, while the text below uses the commodity
            // name.
            var commodityIconName = UISettings.CommoditySprites.GetSpriteNameForCommodity(award.Commodity.Key);
            // The award count and name are formatted by UISettings.QuantityString into the prompt
            // text.
            var loginText = String.Format("Login to Facebook to see your friends and to claim {0}!", UISettings.QuantityString(award.Count, award.Commodity.Name));

            var view = GetView<LeaderboardFacebookLoginView>();
            view.LabelText = loginText;
            view.CommodityIcon = commodityIconName;
        }
    }
}
