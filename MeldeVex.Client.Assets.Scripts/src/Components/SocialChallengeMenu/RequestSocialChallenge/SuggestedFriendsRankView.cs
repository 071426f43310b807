/*
 * Displays a suggested friend's leaderboard title and display rank, plus online and offline
 * indicator objects, through write-only properties that its controller sets.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge
{
    using Components.SocialChallengeMenu.Leaderboards;
    using Extensions;
    using UnityEngine;
    using ViewManagement;

    public class SuggestedFriendsRankView : View
    {
        [SerializeField]
        [Header("Title")]
        private UILabel _titleLabel;

        [Header("Rank")]
        [SerializeField]
        private UILabel _rankLabel;

        [Header("Indicator")]
        [SerializeField]
        private GameObject _onlineRoot;

        [SerializeField]
        private GameObject _offlineRoot;

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return View.HardwareBackButtonSupport.Ignore;
            }
        }

        internal SocialChallengeLeaderboardRank SocialRank
        {
            set
            {
                // The rank must not be null, since both of its fields are read directly.
                _rankLabel.text = value.DisplayRank.ToString();
                _titleLabel.text = value.Title;
            }
        }

        internal bool IsOnline
        {
            set
            {
                _offlineRoot.SafeSetActive(false);
                _onlineRoot.SafeSetActive(false);
            }
        }
    }
}
