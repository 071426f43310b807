/*
 * Controller for the world tour map's Facebook login prompt. It shows the prompt as a panel at
 * depth 2000 with all header buttons disabled. When the view appears it fills in the body text and
 * a title that depends on whether the user has already connected Facebook. For unconnected users
 * the title advertises the first login award and shows that award's commodity icon.
 */
using System;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Components.Login;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Common.Models.Friends;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.FacebookConnect
{
    public class WorldTourMapFacebookLoginViewController : FacebookLoginViewController
    {
        public WorldTourMapFacebookLoginViewController()
        {
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            // Starts from the current player header state with every button disabled.
            return new NavigationHeaderStateRequest(Singleton<UIService>.Instance.CurrentPlayerHeaderState.DisableAllButtons(), false);
        }
        
        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        protected override void ViewDidLoad()
        {
            // Panel depth 2000 places the prompt in front of panels with lower depths.
            AddViewControllerPanel(2000, true);
        }

        protected override void ViewDidAppear()
        {
            base.ViewDidAppear();
            var view = GetView<WorldTourMapFacebookLoginView>();

            view.LabelText = "Login with Facebook to:\n-Save your progress\n-See where your friends are on the map!";

            // Users who have already connected get a friend-search title and no commodity icon.
            if (Singleton<UserService>.Instance.User.HasConnectedFacebook)
            {
                view.TitleText = "Finding Facebook Friends";
                view.IsCommodityIconEnabled = false;
            }
            else
            {
                // Requires at least one configured login award, since index 0 is read without a
                // check.
                Reward firstLoginReward = GameConfigurations.Facebook.LoginAwards[0].ToReward();
                string iconSprite = UISettings.CommoditySprites.GetSpriteNameForCommodity(firstLoginReward.Commodity.Key);
                // Example: a reward of 5 with commodity name "Tokens" gives the title "5 FREE
                // TOKENS".
                view.TitleText = string.Format("{0} FREE {1}", firstLoginReward.Count, firstLoginReward.Commodity.Name.ToUpper());
                view.IsCommodityIconEnabled = true;
                view.CommodityIcon = iconSprite;
            }
        }
    }
}
