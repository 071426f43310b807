/*
 * Shows the social challenge request screen. It has three purchase buttons that share one entry
 * cost, a help button slot and an optional special contestant banner. Button clicks and the
 * hardware back button only raise events for the controller; the view takes no other action on
 * them. Update cycles the banner heading through SpecialContestantBannerTexts by playing an outro,
 * swapping the text and then playing an intro.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.RequestSocialChallenge
{
    using System;
    using Configuration;
    using Effects;
    using Extensions;
    using Extensions.NGUIExtensions;
    using Extensions.CymetecExtensions;
    using Managers;
    using Models.Store;
    using UnityEngine;
    using Utilities;
    using Utilities.Animatics;
    using ViewManagement;

    public class RequestSocialChallengeView : View
    {
        internal event EventHandler BackButtonPressed;
        internal event EventHandler MatchMePressed;
        internal event EventHandler FriendsPressed;
        internal event EventHandler RematchPressed;
        internal event EventHandler InvitePressed;

        [SerializeField] private UISprite _forceFree;
        [SerializeField] private PurchaseButton _matchMe;
        [SerializeField] private PurchaseButton _friends;
        [SerializeField] private PurchaseButton _rematch;
        [SerializeField] private UIWidget _helpButtonSpawnContainer;
        [SerializeField] private UITable _maxWidthTable;
        [SerializeField] private UIWidget _specialContestantRootWidget;
        [SerializeField] private UIWidget _specialContestantSpawnContainer;
        [SerializeField] private UILabel _specialContestantHeadLabel;
        [SerializeField] private UIAnimation _specialBannerAnimation;
        [SerializeField] private AnimaticCollection _animaticCollection;

        /// <summary>
        /// Set by the controller when it creates the special contestant entry; if it is null or
        /// empty, the banner shows a fixed heading.
        /// </summary>
        internal string[] SpecialContestantBannerTexts;

        private int CurrentBannerIndex
        {
            get; set;
        }

        /// <summary>
        /// Seconds left before the next banner change; it counts down each frame, and a negative
        /// value triggers the change.
        /// </summary>
        private float BannerCycleInterval
        {
            get; set;
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Respond;
            }
        }

        internal bool SpecialContestantAvailable
        {
            set
            {
                _specialContestantRootWidget.SafeSetActive(value);
                // Repositions the table so its layout follows whether the special contestant
                // widget is shown.
                _maxWidthTable.repositionNow = true;
            }
        }

        internal UIWidget SpecialContestantRootWidget
        {
            get
            {
                return _specialContestantRootWidget;
            }
        }

        internal UIWidget SpecialContestantSpawnContainer
        {
            get
            {
                return _specialContestantSpawnContainer;
            }
        }

        internal UIWidget HelpButtonSpawnContainer
        {
            get
            {
                return _helpButtonSpawnContainer;
            }
        }

        protected override void OnAwake()
        {
            BaseDepth = 10;

            // The force-free marker starts hidden; only ForceMatchMeButton shows it.
            _forceFree.SafeDeactivate();

            _matchMe.Button.RegisterOnClickDelegate(OnMatchMePressed);
            _friends.Button.RegisterOnClickDelegate(OnFriendsPressed);
            _rematch.Button.RegisterOnClickDelegate(OnRematchPressed);
        }

        private void Update()
        {
            // The interval starts at 0, so the first frame only subtracts deltaTime and the next
            // frame, once the value is negative, starts the first change. After that, each change
            // waits the configured interval.
            if (BannerCycleInterval >= 0)
            {
                BannerCycleInterval -= Time.deltaTime;
                return;
            }

            BannerCycleInterval = GameConfigurations.SocialChallenge.SpecialContestantBannerCycleInterval;
            _specialBannerAnimation.PlayOutro(() =>
            {
                // The outro finishes later, possibly after this view has been destroyed, so the
                // callback stops before it touches the label or the animation.
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }

                _specialContestantHeadLabel.text = GetNextBannerText();
                _specialBannerAnimation.PlayIntro();
            });
        }

        private string GetNextBannerText()
        {
            if (SpecialContestantBannerTexts.IsNullOrEmpty())
            {
                return "Special Contestant";
            }

            // The index moves forward before it is read. With three texts and the index at 0,
            // calls return items 1, 2, 0, 1 and so on, and the index wraps to 0 after the last
            // item.
            CurrentBannerIndex++;
            if (CurrentBannerIndex > SpecialContestantBannerTexts.Length - 1)
            {
                CurrentBannerIndex = 0;
            }

            return SpecialContestantBannerTexts[CurrentBannerIndex];
        }

        internal void SetChallengeCost(Cost cost)
        {
            _matchMe.Cost = cost;
            _friends.Cost = cost;
            _rematch.Cost = cost;
        }

        internal bool ForceMatchMeButton
        {
            set
            {
                // Only the match-me button stays enabled while this is set. Friends and rematch
                // are disabled, and clearing the flag enables them again.
                _forceFree.SafeSetActive(value);
                _friends.Button.isEnabled = !value;
                _rematch.Button.isEnabled = !value;
            }
        }

        public override void OnBackButtonPressed()
        {
            // Each event is raised only if it has subscribers, and the controller subscribes only
            // between ViewDidAppear and ViewWillDisappear.
            BackButtonPressed.InvokeIfNotNull(this);
        }

        public void OnMatchMePressed()
        {
            MatchMePressed.InvokeIfNotNull(this);
        }

        public void OnFriendsPressed()
        {
            FriendsPressed.InvokeIfNotNull(this);
        }

        public void OnRematchPressed()
        {
            RematchPressed.InvokeIfNotNull(this);
        }

        public void OnInvitePressed()
        {
            InvitePressed.InvokeIfNotNull(this);
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return _animaticCollection;
            }
        }
    }
}
