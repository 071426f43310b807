/*
 * Shows the local player's name, level, world-tour league and social-challenge title, and raises
 * ChangeNameButtonPressed when the change-name button is clicked. Init chooses what the league and
 * title areas display from the league, the rank and the two unlock levels passed in. The title
 * badge texture is fetched asynchronously and is applied only if the view still exists.
 * PlayerViewContainer exposes the transform where the controller places the avatar.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    using System;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards;
    using MeldeVex.Client.Assets.Scripts.Components.WorldTourLeaderboards;
    using MeldeVex.Client.Assets.Scripts.Configuration;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common.Models.WorldTourLeague;

#pragma warning disable 0108

    public class SocialLandingButtonProfileContentView : View
    {
        [SerializeField]
        private Transform _playerViewContainer = null;
        [SerializeField]
        private UILabel _playerNameLabel = null;
        [SerializeField]
        private UILabel _playerLevelLabel = null;
        [SerializeField]
        private UITexture _playerTitleBadgeTexture = null;
        [SerializeField]
        private UILabel _playerTitleLabel = null;
        [SerializeField]
        private UISprite _playerLeagueSprite = null;
        [SerializeField]
        private UITexture _playerLeagueLockedTexture = null;
        [SerializeField]
        private UILabel _playerLeagueLabel = null;
        [SerializeField]
        private UIButton _changeNameButton = null;

        /// <summary>
        /// Raised from the change-name button click; the profile controller subscribes only while
        /// it is visible.
        /// </summary>
        internal event EventHandler ChangeNameButtonPressed;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        protected override void OnAwake()
        {
            // Connects the button click to OnChangeNameButtonPressed when the view wakes.
            _changeNameButton.RegisterOnClickDelegateIfButtonNotNull(OnChangeNameButtonPressed);
        }

        private void OnChangeNameButtonPressed()
        {
            ChangeNameButtonPressed.InvokeIfNotNull(this);
        }

        internal Transform PlayerViewContainer
        {
            get { return _playerViewContainer; }
        }

        internal void Init(string playerName, int playerLevel, WorldTourLeague league, int worldTourLeagueUnlockLevel, int socialChallengeUnlockLevel, SocialChallengeLeaderboardRank rank)
        {
            _playerNameLabel.SafeSetText(playerName);
            // Concatenating with an empty string turns the level into text, so level 7 is shown as
            // "7".
            _playerLevelLabel.SafeSetText("" + playerLevel);
            _playerLeagueLabel.SafeActivate();

            // A non-null league means the player is placed: show its name and badge sprite and
            // hide the locked texture.
            if (league != null)
            {
                _playerLeagueLabel.SafeSetText(league.Name);
                _playerLeagueLockedTexture.SafeDeactivate();
                _playerLeagueSprite.SafeActivate();
                _playerLeagueSprite.SafeSetSpriteOrDeactivate(WorldTourLeaderboardsConstants.GetBadgeSpriteName(league));
            }
            else
            {
                _playerLeagueSprite.SafeDeactivate();
                _playerLeagueLockedTexture.SafeActivate();

                // With no league, the text depends on level. With an unlock level of 10, level 7
                // shows "Unlock at Level 10" and level 12 shows "Play to qualify".
                if (playerLevel < worldTourLeagueUnlockLevel)
                {
                    _playerLeagueLabel.SafeSetText("Unlock at Level " + worldTourLeagueUnlockLevel);
                }
                else
                {
                    _playerLeagueLabel.SafeSetText("Play to qualify");
                }
            }

            _playerTitleLabel.SafeActivate();
            _playerTitleBadgeTexture.SafeActivate();

            // The level check comes first, so a player below the unlock level sees the unlock text
            // even when a rank exists. With no rank and a high enough level, the label and badge
            // are activated but their text and texture are not changed here.
            if (playerLevel < socialChallengeUnlockLevel)
            {
                _playerTitleLabel.SafeSetText("Unlock at Level " + socialChallengeUnlockLevel);
            }
            else if (rank != null)
            {
                _playerTitleLabel.SafeSetText(rank.Title);
                VanityAssetHelper.Instance.GetRankTexture(rank, texture =>
                    {
                        // The rank texture can arrive after this view is destroyed; in that case
                        // the result is dropped.
                        if (this.IsInvalidOrDestroyed())
                        {
                            return;
                        }

                        _playerTitleBadgeTexture.SafeSetTexture(texture);
                    });
            }
        }
    }
}
