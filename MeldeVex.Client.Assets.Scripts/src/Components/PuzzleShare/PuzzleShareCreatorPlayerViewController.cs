/*
 * Fills the round avatar interface for a puzzle's creator. It hosts one PlayerViewController under
 * the view's placeholder and shows the creator's name. The score, turns, name-tag, position and
 * solve members do nothing. AddPlayerViewController must be called before PlayIntroAnimation,
 * which uses the stored controller.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.PlayerUI;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.PuzzleShare
{
    public class PuzzleShareCreatorPlayerViewController : ViewController, IRoundPlayerUIAvatar
    {
        private Transform PlayerViewMarkerTransform
        {
            get { return this.GetView<PuzzleShareCreatorPlayerView>().PlayerViewPlaceholder; }
        }

        private PlayerViewController PlayerVC { get; set; }

        public void AddPlayerViewController(PlayerViewController playerVC)
        {
            // Reparents the player view, then also moves the controller's own transform under the
            // same placeholder.
            playerVC.ReparentView(PlayerViewMarkerTransform);

            playerVC.transform.parent = PlayerViewMarkerTransform;

            PlayerVC = playerVC;
        }

        public void PlayIntroAnimation(DisplayMode mode, int index, bool isLast, int count = 0, Action onComplete = null)
        {
            // mode, index, isLast and count are ignored; this only makes the player view visible
            // and passes onComplete through.
            PlayerVC.SetViewIsVisible(true, true, onComplete);
        }

        public void UpdateScore(int score)
        {
            // noop
        }

        public void UpdateTurns(int turns, bool pastTense)
        {
            // noop
        }

        public void SetName(string playerName, bool formatName)
        {
            var view = GetView<PuzzleShareCreatorPlayerView>();
            // formatName is ignored: the name always goes through Formatting.FormatDisplayName.
            var name =Formatting.FormatDisplayName(playerName);

            view.SetName(name);
        }

        public void SetNameTagIndex(int index)
        {
            // noop
        }

        public void PlayGoToPositionAnimation(PlayerUIPosition posToGo, Action animationComplete = null)
        {
            // noop
        }

        public void PlaySolveAnimation(bool solved)
        {
            // noop
        }
    }
}
