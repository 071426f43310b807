/*
 * Drives the on-screen presentation of a bot's turn. Each step (thinking, wedge, consonant, vowel,
 * solve, outro) is forwarded to BotTurnView, most steps play a sound effect, and each returns a
 * SkippableCoroutine the caller can wait on or skip. Lifecycle overrides set the view up once and
 * create a child PlayerViewController for the avatar. They also subscribe to the view's tap only
 * while it is visible and re-raise it as ViewTappedEvent. RefreshAvatar reads BotPlayer and
 * BotPlayerIndex when the view becomes visible, so set them beforehand.
 */
using System;
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.Bots
{
    public class BotTurnViewController : ViewController
    {
        #region Events
        /// <summary>
        /// Raised with this controller as sender whenever the BotTurnView reports a tap while
        /// visible.
        /// </summary>
        public event EventHandler ViewTappedEvent;
        #endregion Events

        protected override bool LookForOrphanViewInScene
        {
            get { return true; }
        }

        #region Properties
        public Player BotPlayer { get; set; }
        public int BotPlayerIndex { get; set; }
        /// <summary>
        /// Created in ViewWillAppear; RefreshAvatar does nothing until it exists.
        /// </summary>
        private PlayerViewController PlayerVC { get; set; }
        #endregion Properties

        #region Private Methods
        protected override void ViewDidLoad()
        {
            var botTurnView = GetView<BotTurnView>();
            WoFDebug.Assert(botTurnView != null, "Why no BotView?");

            WoFDebug.Profiler.BeginSample("CUSTOM:BotTurnViewController.ViewdidLoad()::InitView");
            botTurnView.Init();
            WoFDebug.Profiler.EndSample();
        }

        protected override void ViewWillAppear()
        {
            var botTurnView = GetView<BotTurnView>();

            WoFDebug.Profiler.BeginSample("CUSTOM:BotTurnViewController.ViewDidLoad()::InitPlayerVC");
            // A new child avatar controller is instantiated under AvatarParent each time this
            // runs, and its BaseDepth takes the parent widget's depth.
            PlayerVC = this.InstantiateChildUiViewController<PlayerViewController>(botTurnView.AvatarParent.transform, true);
            PlayerVC.BaseDepth = botTurnView.AvatarParent.depth;
            WoFDebug.Profiler.EndSample();
        }

        protected override void ViewWillBecomeVisible()
        {
            var botTurnView = GetView<BotTurnView>();
            // Subscribed here and removed in ViewWillBecomeInvisible, so repeated show/hide cycles
            // do not stack handlers.
            botTurnView.TappedEvent += TappedEventHandler;

            RefreshAvatar();
        }

        protected override void ViewWillBecomeInvisible()
        {
            var botTurnView = GetView<BotTurnView>();
            botTurnView.TappedEvent -= TappedEventHandler;
        }

        private void TappedEventHandler(object sender, EventArgs eventArgs)
        {
            ViewTappedEvent.InvokeIfNotNull(this);
        }
        #endregion Private Methods

        #region Internal Methods
        public SkippableCoroutine BeginThinking()
        {
            var botTurnView = GetView<BotTurnView>();
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.StandardBotTurnstart);
            return botTurnView.BeginThinking();
        }

        public SkippableCoroutine EndThinking()
        {
            var botTurnView = GetView<BotTurnView>();
            return botTurnView.EndThinking();
        }

        public SkippableCoroutine ShowSolved(bool show)
        {
            var botTurnView = GetView<BotTurnView>();
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.RoundLoss);
            // The RoundLoss effect plays at once, while the PatAudioManager lose clip is handed to
            // the view as a callback for it to run.
            return botTurnView.ShowSolved(show, () => Singleton<PatAudioManager>.Instance.PlayAudio(PatAudioClip.Show.StandardRound.Lose));
        }

        public SkippableCoroutine ShowWedge(bool show, Slice slice, Common.Models.Game.Wheel wheel)
        {
            var botTurnView = GetView<BotTurnView>();
            // WedgeValue is set before ShowWedge so the view already has the slice amount when the
            // step starts.
            botTurnView.WedgeValue = slice.Amount;
            PlayActionSound();
            return botTurnView.ShowWedge(show, slice, wheel);
        }

        public SkippableCoroutine ShowConsonant(bool show, LetterResult letterResult)
        {
            var botTurnView = GetView<BotTurnView>();
            // A null result means no consonant was picked, so the view shows the empty-third state
            // instead of a letter; otherwise the letter and match count go to the view before the
            // reveal.
            if (letterResult != null)
            {
                botTurnView.LetterGuess = letterResult.Letter;
                botTurnView.NumberCorrect = letterResult.NumCorrect;
                return ShowLetter(show, letterResult.GoodGuess);
            }

            PlayActionSound();
            return botTurnView.ShowEmptyThird();
        }

        public SkippableCoroutine ShowVowel(bool show, LetterResult letterResult)
        {
            return this.StartSkippableCoroutine(Co_ShowVowel(show, letterResult));
        }

        /// <summary>
        /// Runs the vowel prompt to completion before revealing the letter, and the reveal passes
        /// true whatever the show flag was.
        /// </summary>
        public IEnumerator Co_ShowVowel(bool show, LetterResult letterResult)
        {
            WoFDebug.Log("BotTurnViewController.Co_ShowVowel");
            WoFDebug.Assert(letterResult != null, "BotMove's LetterResult was null yet View is trying to show a vowel being guessed!");

            var view = GetView<BotTurnView>();
            view.LetterGuess = letterResult.Letter;
            view.NumberCorrect = letterResult.NumCorrect;
            yield return view.ShowVowelPrompt(show);
            yield return ShowLetter(true, letterResult.GoodGuess);
        }

        public override void SetViewIsVisible(bool visible, bool animated, System.Action onComplete = null)
        {
            // The view is reset for a new turn before any visibility change, both when showing and
            // when hiding.
            GetView<BotTurnView>().PrepareForTurn();
            base.SetViewIsVisible(visible, animated, onComplete);
        }

        public SkippableCoroutine PlayMoveOutro(System.Action onComplete = null)
        {
            return this.StartSkippableCoroutine(Co_PlayMoveOutro(onComplete));
        }

        private IEnumerator Co_PlayMoveOutro(System.Action onComplete)
        {
            yield return GetView<BotTurnView>().PlayMoveOutro();
            // onComplete runs only after the view's outro coroutine finishes.
            onComplete.SafeCall();
        }

        private SkippableCoroutine ShowLetter(bool show, bool goodGuess)
        {
            var botTurnView = GetView<BotTurnView>();
            PlayActionSound();
            return botTurnView.ShowLetter(show, goodGuess);
        }

        /// <summary>
        /// Shared letter-select effect for wedge, empty-consonant and letter reveals.
        /// </summary>
        private void PlayActionSound()
        {
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.StandardBotLetterselect);
        }
        #endregion Internal Methods

        #region UI State Management
        private void RefreshAvatar()
        {
            var view = GetView<BotTurnView>();

            // Skipped until both the view and the avatar controller exist; BotPlayerIndex must be
            // a valid index into PlayerNameBackgroundSpriteNames.
            if (view != null && PlayerVC != null)
            {
                PlayerVC.ChangePlayer(BotPlayer);
                view.PlayerName = BotPlayer.SafeDisplayName();
                view.NameTagSpriteName = UISettings.PlayerNameBackgroundSpriteNames[BotPlayerIndex];
            }
        }
        #endregion UI State Management
    }
}
