/*
 * Matchmaking screen view. Init sets the show name and depth, resets state and hides the progress
 * bar. RandomlyLoadPlayers then runs a coroutine that reveals players one by one through a
 * readiness callback, switches the finding label to a ready message, and raises PlayersFound. The
 * accept button raises the same event directly. The base intro animations are delayed through
 * CoEx.WaitAndCallback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.Summaries.Components;
using MeldeVex.Client.Assets.Scripts.Components.WinStreak;
using MeldeVex.Client.Assets.Scripts.Components.LoadingAnimation;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Components.MatchMaking
{
    public class MatchMakingView : View
    {

        #region Const

        private const float WaitBeforeFirstPlayerLoad = 0.0f;

        /// <summary>
        /// For each player, the coroutine waits a random time between 0.25 and 0.75 s and then
        /// polls for up to 3 s more. After the loop it waits 0.5 s, shows the ready text, and waits
        /// 1 s before raising PlayersFound. For example, three players take at most about 3 × (0.75
        /// + 3) + 1.5 = 12.75 s.
        /// </summary>
        private const float WaitMin = 0.25f, WaitMax = 0.75f, WaitAfter = 0.5f, WaitPlayersFound = 1f;
        private const float MaxAvatarLoadingWaitingTime = 3f;

        #endregion Const

        #region EditorFields
        [SerializeField]
        private List<Transform> _playerSpawnContainers;


        [SerializeField]
        private UIWidget _loadingAnimContainer;

        [SerializeField]
        private Transform _winStreakAnchor;

        [SerializeField]
        private UILabel _showNameLabel;

        [SerializeField]
        private UILabel _findingLabel;

        [SerializeField]
        private UIWidget _showProgressBar;

        [SerializeField]
        private AnimaticCollection _animaticCollection;
        
        #endregion EditorFields

        #region Events
        internal event EventHandler PlayersFound;
        #endregion Events

        #region Properties

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Absorb; } }
        private bool AllowUserPressAccept { get; set; }

        internal UIWidget LoadingAnimAnchor { get { return _loadingAnimContainer; } }
        internal Transform WinStreakAnchor { get { return _winStreakAnchor; } }

        public List<Transform> PlayerSpawnContainers { get { return _playerSpawnContainers; } }
        #endregion Properties

        #region Methods
        public void Init(string showName)
        {
            AllowUserPressAccept = false;
            SetShowName(showName);
            BaseDepth = UISettings.BaseDepths.ShowDepths.MatchMakingDepth;
            _showProgressBar.SafeDeactivate();
        }

        /// <summary>
        /// The callback receives a player index and returns whether that player is ready. It is
        /// called repeatedly for the same index until it returns true or the wait cap runs out.
        /// </summary>
        public void RandomlyLoadPlayers(int playerCount, Func<int, bool> playerReadyCallback)
        {
            StartCoroutine(Co_RandomLoadPlayers(playerCount, playerReadyCallback));
        }
        #endregion Methods
        public override ISkippableIntroOutro IntroOutroAnimation { get { return _animaticCollection; } }
        public override void PlayIntroAnimations(Action onComplete)
        {
            // The base intro runs from a CoEx callback rather than immediately, so onComplete
            // fires only after that delay plus the animations.
            CoEx.WaitAndCallback(CoEx.Instance, 1, () => { base.PlayIntroAnimations(onComplete); });
        }
        #region EditorButton
        public void OnAcceptButtonClicked()
        {
            PlayersFound.InvokeIfNotNull(this);
        }
        #endregion EditorButton

        #region Private

        private IEnumerator Co_RandomLoadPlayers(int playerCount, Func<int, bool> playerReady)
        {
            yield return new WaitForSeconds(WaitBeforeFirstPlayerLoad);

            for (int i = 0; i < playerCount; i++)
            {
                // The callback is asked once before the random delay, and a true result there
                // skips the polling loop.
                bool isPlayerAvatarLoaded = playerReady(i);

                yield return new WaitForSeconds(UnityEngine.Random.Range(WaitMin, WaitMax));

                float elapsedTime = 0;
                // The 3 s cap is counted in frame time from deltaTime. When it runs out the loop
                // moves on even if the avatar has not loaded, so one slow avatar cannot hold up
                // the rest beyond the cap.
                while (isPlayerAvatarLoaded == false && elapsedTime < MaxAvatarLoadingWaitingTime)
                {
                    elapsedTime += Time.deltaTime;
                    isPlayerAvatarLoaded = playerReady(i);
                    yield return 0;
                }
            }

            yield return new WaitForSeconds(WaitAfter);

            _findingLabel.text = "Ready to Play!";

            yield return new WaitForSeconds(WaitPlayersFound);

            // Raised whether or not every avatar loaded.
            PlayersFound.InvokeIfNotNull(this);
        }

        private void SetShowName(string showName)
        {
            _showNameLabel.text = showName;
        }
        #endregion Private
    }
}
