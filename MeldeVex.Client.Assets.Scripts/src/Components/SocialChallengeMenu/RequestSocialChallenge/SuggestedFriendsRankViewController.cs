/*
 * Passes a suggested user's head-to-head rank to its SuggestedFriendsRankView once the view has
 * loaded. It turns the raw rank number into a leaderboard rank through the leaderboards service,
 * and it adds a panel for the view on load.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge
{
    using ViewManagement;
    using Constants;
    using Components.SocialChallengeMenu.Leaderboards;
    using Services.Social;
    using MeldeVex.Common.Models.SuggestedUsers;

    public class SuggestedFriendsRankViewController : ViewController
    {
        public SuggestedUser SuggestedUser
        {
            set
            {
                ExecuteWhenLoaded(() =>
                {
                    SuggestedFriendsRankView view = GetView<SuggestedFriendsRankView>();
                    // With no head-to-head rank, the rank and title labels keep whatever an
                    // earlier user set.
                    if (value.HeadToHeadMetaRank.HasValue)
                    {
                        SocialChallengeLeaderboardRank rank = SocialChallengeLeaderboardsService.Instance.GetRank(value.HeadToHeadMetaRank.Value);
                        view.SocialRank = rank;
                    }
                    view.IsOnline = false;
                });
            }
        }

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(3, true);
        }
    }
}
