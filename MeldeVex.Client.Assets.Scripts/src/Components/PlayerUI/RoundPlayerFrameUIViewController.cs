/*
 * Adapts RoundPlayerFrameUIView to the IRoundPlayerUIAvatar interface, passing most calls straight
 * through to the view. HighlightedByDefault and IsDevicePlayer must be set before the view loads,
 * because ViewDidLoad hands them to the view's Init. While the view is shown, the controller
 * listens for UserInfoUpdatedEvent and renames the frame when it belongs to the device player.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.PlayerUI
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
    using MeldeVex.Client.Assets.Scripts.Constants;
    using MeldeVex.Client.Assets.Scripts.Enums;
    using MeldeVex.Client.Assets.Scripts.Managers;
    using MeldeVex.Client.Assets.Scripts.Models;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using TorneVik.Client.Services;
    using TorneVik.Common;

    public class RoundPlayerFrameUIViewController : ViewController, IRoundPlayerUIAvatar,
        IDomainEventHandler<UserInfoUpdatedEvent>
    {
        protected override bool LookForOrphanViewInScene { get { return true; } }

        public FooterMode FooterMode
        {
            set
            {
                GetView<RoundPlayerFrameUIView>().FooterMode = value;
            }
        }

        public bool HighlightedByDefault { get; set; }

        public bool IsDevicePlayer { get; set; }

        private Transform PlayerViewMarkerTransform
        {
            get
            {
                return GetView<RoundPlayerFrameUIView>().PlayerTransform;
            }
        }

        protected override void ViewDidLoad()
        {
            // These values are read only here, so changing them after the view has loaded has no
            // effect on the view.
            GetView<RoundPlayerFrameUIView>().Init(HighlightedByDefault, IsDevicePlayer);
        }

        protected override void ViewDidAppear()
        {
            // Registration is paired with the removal in ViewWillDisappear, so this controller
            // receives user updates only while shown.
            DomainEvents.RegisterDomainEventHandler(this);
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);
        }

        public void AddPlayerViewController(PlayerViewController playerVC)
        {
            // The view is reparented first, then the controller itself moves under the same
            // marker.
            playerVC.ReparentView(PlayerViewMarkerTransform);
            playerVC.transform.parent = PlayerViewMarkerTransform;
        }

        /// <summary>
        /// The frame picks its clip from mode and index alone; isLast and count are not needed here.
        /// </summary>
        public void PlayIntroAnimation(DisplayMode mode, int index, bool isLast, int count = 0, Action onComplete = null)
        {
            GetView<RoundPlayerFrameUIView>().PlayIntroAnimation(mode, index, onComplete);
        }

        public void UpdateScore(int score)
        {
            // Unlike the other pass-through methods, which call GetView directly, the score update
            // goes through ExecuteWhenLoaded.
            ExecuteWhenLoaded(
                () =>
                {
                    GetView<RoundPlayerFrameUIView>().UpdateScore(score);
                });
        }

        public void UpdateTurns(int turns, bool pastTense)
        {
            // do nothing
        }

        public void SetName(string playerName, bool formatName)
        {
            GetView<RoundPlayerFrameUIView>().SetName(playerName, formatName);
        }

        public void SetNameTagIndex(int index)
        {
            // The array indexer throws IndexOutOfRangeException for an index outside the
            // sprite-name list, whatever the assertion does.
            WoFDebug.Assert(index >= 0 && index < UISettings.PlayerNameBackgroundSpriteNames.Length, "Name tag index is out of bounds");
            string spriteName = UISettings.PlayerNameBackgroundSpriteNames[index];
            GetView<RoundPlayerFrameUIView>().SetNameTagSprite(spriteName);
        }

        public void HideScore()
        {
            GetView<RoundPlayerFrameUIView>().HideScore();
        }

        public void ConfigureForAlreadyPlayed(bool alreadyPlayed)
        {
            GetView<RoundPlayerFrameUIView>().ConfigureForAlreadyPlayed(alreadyPlayed);
        }

        public void PlayGoToPositionAnimation(PlayerUIPosition posToGo, Action animationComplete = null)
        {
            GetView<RoundPlayerFrameUIView>().PlayGoToPositionAnimation(posToGo, animationComplete);
        }

        public void PlaySolveAnimation(bool solved)
        {
            GetView<RoundPlayerFrameUIView>().PlaySolveAnimation(solved);
        }

        public void EndIntroAnimation(DisplayMode mode, int index)
        {
            GetView<RoundPlayerFrameUIView>().EndIntroAnimation(mode, index);
        }

        public void Handle(UserInfoUpdatedEvent evt)
        {
            // Only the device player's frame follows user-info changes, and the new name is always
            // formatted.
            if (IsDevicePlayer)
            {
                SetName(evt.User.GetDisplayName(), true);
            }
        }
    }
}
