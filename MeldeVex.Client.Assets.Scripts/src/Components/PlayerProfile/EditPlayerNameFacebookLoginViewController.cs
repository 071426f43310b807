/*
 * Subclass of the Facebook login controller that, each time its view is about to appear,
 * advertises the first configured Facebook login award on the button: it shows the award count as
 * "N FREE!" and the sprite name for the award's commodity.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Services;
using MeldeVex.Client.Assets.Scripts.Services.Localization;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class EditPlayerNameFacebookLoginViewController : FacebookLoginViewController
    {
        #region ViewController Lifecycle

        protected override void ViewWillAppear()
        {
            base.ViewWillAppear();
            // Only index 0 of LoginAwards is read, so at least one award must be configured. For
            // example, a reward with Count 50 gives the label "50 FREE!".
            var reward = GameConfigurations.Facebook.LoginAwards[0].ToReward();
            var iconName = UISettings.CommoditySprites.GetSpriteNameForCommodity(reward.Commodity.Key);
            var view = GetView<EditPlayerNameFacebookLoginView>();
            view.QuantityLabelText = string.Format("{0} FREE!", reward.Count);
            view.CommodityIcon = iconName;
        }
        #endregion
    }
}
