/*
 * Fills the Facebook login row's prompt text and commodity icon from the first configured Facebook
 * login award each time the row appears, after the base login controller's appear handling.
 */
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    /// <summary>
    /// Facebook row view controller.
    /// </summary>
    public class FacebookRowViewController : FacebookLoginViewController
    {
    	/// <summary>
    	/// Registration (or perhaps listen to data)
        /// after this is shown
    	/// </summary>
        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();

            // Expects at least one configured login award; only the first one is shown.
            var prize = GameConfigurations.Facebook.LoginAwards[0].ToReward();

            // The sprite is looked up by the commodity's key, while its name goes into the text.
            var sprite = UISettings.CommoditySprites.GetSpriteNameForCommodity(prize.Commodity.Key);
            var textToSet = string.Format("Login with Facebook to earn {0} to use towards tournaments!",
                UISettings.QuantityString(prize.Count, prize.Commodity.Name));

            var view = GetView<FacebookRowView>();
            view.LabelText = textToSet;
            view.CommodityIcon = sprite;
        }
    }
}
