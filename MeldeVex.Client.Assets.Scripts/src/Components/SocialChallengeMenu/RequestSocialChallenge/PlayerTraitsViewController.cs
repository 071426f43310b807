/*
 * Passes a suggested user to its PlayerTraitsView through ExecuteWhenLoaded, so the assignment
 * waits until the view has loaded and built its trait cells; on load it adds a panel for that
 * view.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge
{
    using ViewManagement;
    using Constants;
    using MeldeVex.Common.Models.SuggestedUsers;

    public class PlayerTraitsViewController : ViewController
    {
        public SuggestedUser SuggestedUser
        {
            set
            {
                ExecuteWhenLoaded(() =>
                {
                    PlayerTraitsView view = GetView<PlayerTraitsView>();
                    view.SuggestedUser = value;
                });
            }
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(3, true);
        }
    }
}
