/*
 * Drives the row of player frames shown during a round: one RoundPlayerFrameUIViewController per
 * player, each holding a PlayerViewController. The frames and player views sit in two lists that
 * grow in the same order, so an index means the same player in both lists and in the domain
 * events. AddPlayers builds frames under the view's animation parent transforms and can run the
 * staggered intro. Score and turn events arrive through the domain event handlers between
 * ViewWillAppear and ViewWillDisappear. While an intro runs, IsAnimating makes the
 * SetViewIsVisible override hold back the caller's completion until EndIntroAnimation has settled
 * every frame, and DisplayMode picks how each frame's footer and score are shown.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.Rounds;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Standard;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.TurnBasedChallenge;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Image;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using TorneVik.Client.Services;
using TorneVik.Common;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerUI
{
    public class RoundPlayersUIViewController : ViewController,
    IDomainEventHandler,
    IDomainEventHandler<PlayerScoreChangedEvent>,
    IDomainEventHandler<TurnNumberWillChangeEvent>,
    IDomainEventHandler<CategoryChangedEvent>
    {
        public RoundPlayersUIViewController()
            : base()
        {
        }

        protected override bool LookForOrphanViewInScene { get { return true; } }

        /// <summary>
        /// Frames in player order; playerIndex values from events and the solved index go straight
        /// into this list, so an index past the players added throws.
        /// </summary>
        private List<IRoundPlayerUIAvatar> RoundPlayerFrameUIViewControllers { get; set; }
        /// <summary>
        /// Parallel to the frame list: entry i is the player view placed inside frame i.
        /// </summary>
        private List<PlayerViewController> PlayerViewControllers { get; set; }
        private int? PlayerSolvedIndex { get; set; }

        public DisplayMode DisplayMode { get; set; }

        /// <summary>
        /// True from the start of StartIntroAnimation until the last frame reports its intro
        /// finished or the held-back show completion runs; read by the SetViewIsVisible override.
        /// </summary>
        private bool IsAnimating { get; set; }

        public List<Player> Players
        {
            // Write-only: assigning replaces both lists with empty ones and adds the given players
            // without animation, so their indices start again at 0.
            set
            {
                RoundPlayerFrameUIViewControllers = new List<IRoundPlayerUIAvatar>();
                PlayerViewControllers = new List<PlayerViewController>();

                AddPlayers(value, false);
            }
        }

        protected override void ViewDidLoad()
        {
            // Stays Standard until a caller sets another mode; the mode is read here when the
            // intro starts and again in EndIntroAnimation.
            DisplayMode = DisplayMode.Standard;
            PlayerSolvedIndex = null;

            this.GetView<RoundPlayersUIView>().Init();
            // Cleared before hiding so the SetViewIsVisible override takes the plain path; the
            // view and every child start hidden without animation.
            IsAnimating = false;

            SetAllViewIsVisible(visible:false, animated:false, onComplete: null);
        }

        protected override void ViewWillAppear()
        {
            // Registration here and unregistration in ViewWillDisappear are paired, so events
            // reach the frames only while the view is on screen and the intro handler is not
            // subscribed twice.
            DomainEvents.RegisterDomainEventHandler(this);
            this.GetView<RoundPlayersUIView>().ShouldDoBigIntroEvent += this.ShouldDoBigIntroEventHandler;
        }

        protected override void ViewWillDisappear()
        {
            this.GetView<RoundPlayersUIView>().ShouldDoBigIntroEvent -= this.ShouldDoBigIntroEventHandler;
            DomainEvents.UnregisterDomainEventHandler(this);
        }

        public void Handle(PlayerScoreChangedEvent evt)
        {
            UpdateRoundPlayerScore(evt.PlayerIndex, evt.Score);
        }

        public void Handle(TurnNumberWillChangeEvent evt)
        {
            UpdateRoundPlayerTurnNumber(evt.PlayerIndex, evt.TurnNumber, false);
        }

        public void Handle(CategoryChangedEvent evt)
        {
            RoundPlayersUIView view = this.GetView<RoundPlayersUIView>();
            view.Reset();
        }

        /// <summary>
        /// Runs the intro for all frames from index 0 in the current DisplayMode; the view's
        /// completion handler is passed on and fires once the last frame finishes.
        /// </summary>
        private void ShouldDoBigIntroEventHandler(object sender, ShouldAppearEventArgs args)
        {
            StartIntroAnimation(DisplayMode, 0, args.CompletionHandler);
        }

        /// <summary>
        /// No bounds check: playerIndex must be one of the frames already added.
        /// </summary>
        public void UpdateRoundPlayerScore(int playerIndex, int score)
        {
            RoundPlayerFrameUIViewControllers[playerIndex].UpdateScore(score);
        }

        /// <summary>
        /// pastTense goes straight to the frame; the event handler above always sends false.
        /// </summary>
        public void UpdateRoundPlayerTurnNumber(int playerIndex, int turnNumber, bool pastTense)
        {
            RoundPlayerFrameUIViewControllers[playerIndex].UpdateTurns(turnNumber, pastTense);
        }

        /// <summary>
        /// New frames are numbered after those already present; e.g. with 2 frames, adding 2
        /// players gives baseIndex 2, places them at parent transforms 2 and 3 and, when animated,
        /// plays the Standard intro only for indices 2 and 3. Without animation onComplete is
        /// called as soon as the frames have been added.
        /// </summary>
        public void AddPlayers(List<Player> additions, bool animated, Action onComplete = null)
        {
            ExecuteWhenLoaded(() =>
            {
                int baseIndex = RoundPlayerFrameUIViewControllers.Count;
                ImageService.InitVanity(null); // Make sure the the Vanity Image Grid is Init
                AddSubControllers(additions, baseIndex);

                if (animated)
                {
                    StartIntroAnimation(mode: DisplayMode.Standard, firstIndex: baseIndex, onComplete: onComplete);
                }
                else
                {
                    onComplete.SafeCall();
                }
            });
        }

        /// <summary>
        /// Only standard rounds are supported, checked by an assertion. Index 0, the first player
        /// added, hears the your-turn sound and any other index hears the pass-turn sound;
        /// animationComplete is called right after the sound starts, without waiting for it.
        /// </summary>
        public void SwitchStandardRoundPlayer(Action animationComplete = null)
        {
            StandardRoundModelBase round = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as StandardRoundModelBase;
            WoFDebug.Assert(round != null, "Round type not supported for SwitchPlayer");

            int index = round.IndexOfPlayerWithTurn;

           if(index == 0)
            {
                 Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.YourTurn);
            }
            else
            {
                Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.PassTurn);
            }
            
            animationComplete.SafeCall();
        }

        private void StartIntroAnimation(DisplayMode mode, int firstIndex = 0, Action onComplete = null)
        {
            ExecuteWhenLoaded(() =>
            {
                // Set before the show call below so the SetViewIsVisible override wraps its
                // completion with EndIntroAnimation when the view was hidden.
                IsAnimating = true;
                SetAllViewIsVisible(visible: true, animated: false, onComplete: null);

                int count = RoundPlayerFrameUIViewControllers.Count;
                // Declared outside the loop so the value carries over between frames: in Social
                // mode frame 0 gets Social and each later frame SocialOpponent, while Standard,
                // TossUp and Bonus leave it Standard.
                FooterMode footerMode = FooterMode.Standard;

                for (int index = firstIndex; index < count; index++)
                {
                    IRoundPlayerUIAvatar controller = RoundPlayerFrameUIViewControllers[index];
                    RoundPlayerFrameUIViewController playerController = controller as RoundPlayerFrameUIViewController;

                    if (playerController != null)
                    {
                        switch (mode)
                        {
                            case DisplayMode.Standard:
                                break;
                            case DisplayMode.Social:
                                if (index == 0)
                                {
                                    footerMode = FooterMode.Social;
                                }
                                else
                                {
                                    // Opponent frames in a turn-based challenge hide their score
                                    // and are shown as already played only when the round holds
                                    // opponent turn results.
                                    footerMode = FooterMode.SocialOpponent;
                                    playerController.HideScore();

                                    TurnBasedChallengeRoundModel round = Singleton<ShowService>.Instance.CurrentShow.CurrentRound as TurnBasedChallengeRoundModel;
                                    WoFDebug.Assert(round != null, "Using DisplayMode.Social in non turn based challenge round");
                                    playerController.ConfigureForAlreadyPlayed(round.OpponentTurnResults != null);
                                }
                                break;
                            case DisplayMode.TossUp:
                            case DisplayMode.Bonus:
                                playerController.HideScore();
                                break;
                        }
                        playerController.FooterMode = footerMode;
                    }

                    // Only the last frame receives the completion, so IsAnimating is cleared and
                    // onComplete runs once, after that frame. If firstIndex is at or past count,
                    // no frame is animated and onComplete is not called.
                    bool isLastIndex = (index == (count-1));

                    Action controllerCompleted = () =>
                    {
                        IsAnimating = false;
                        onComplete.SafeCall();
                    };

                    controller.PlayIntroAnimation(mode, index, isLastIndex, count, isLastIndex ? controllerCompleted : (Action)null);
                }
            });
        }

        /// <summary>
        /// Parents the frame under the animation transform at baseIndex + position, so that array
        /// must be long enough for every player added. The frame and its player view are appended
        /// to the two lists together to keep them parallel. A null player still gets a frame and
        /// list entries, but no vanity image, name or name tag.
        /// </summary>
        public void AddPlayerViewController<T>(T roundPlayerFrameUiViewController, Player player, int position, int baseIndex = 0) where T : ViewController, IRoundPlayerUIAvatar
        {
            ExecuteWhenLoaded(() =>
            {
                AddChild(roundPlayerFrameUiViewController, GetView<RoundPlayersUIView>().GetAnimationParentTransforms()[baseIndex + position]);
                PlayerViewController playerViewController = this.InstantiateChildUiViewController<PlayerViewController>();
                roundPlayerFrameUiViewController.AddPlayerViewController(playerViewController);
                RoundPlayerFrameUIViewControllers.Add(roundPlayerFrameUiViewController);
                PlayerViewControllers.Add(playerViewController);

                if (player != null)
                {
                    ImageService.InitVanity(player, position);
                    playerViewController.Init(player);
                    // The second argument is false while the player is still searching for an
                    // opponent.
                    roundPlayerFrameUiViewController.SetName(player.SafeDisplayName(), !player.IsSearchingForOpponent());
                    roundPlayerFrameUiViewController.SetNameTagIndex(baseIndex + position);
                }
            });
        }

        public void StartStandardRoundSolvedAnimation(int solvedPlayerIndex)
        {
            // Every frame plays the solve animation; only the frame at solvedPlayerIndex gets
            // true, and an index outside the list leaves every flag false.
            for (int i = 0; i < RoundPlayerFrameUIViewControllers.Count; ++i)
            {
                RoundPlayerFrameUIViewControllers[i].PlaySolveAnimation(i == solvedPlayerIndex);
            }
        }

        private void AddSubControllers(List<Player> additions, int baseIndex = 0)
        {
            for (int i = 0; i < additions.Count; ++i)
            {
                RoundPlayerFrameUIViewController roundPlayerFrameUiViewController = ViewControllerExtensions.InstantiateUiViewController<RoundPlayerFrameUIViewController>();
                // i counts within additions while baseIndex is the number of frames already
                // present, so on the first add (baseIndex 0) the first addition is the highlighted
                // one.
                roundPlayerFrameUiViewController.HighlightedByDefault = (i == baseIndex); // The first AddSubControllers adding should be the Device User and they are the default choice
                // True only when a user is signed in, the addition is not null and its UserId
                // equals the device user's id.
                roundPlayerFrameUiViewController.IsDevicePlayer = Singleton<UserService>.Instance.User != null && additions[i] != null && additions[i].UserId == Singleton<UserService>.Instance.DeviceUserDtoId;
                AddPlayerViewController(roundPlayerFrameUiViewController, additions[i], i, baseIndex);
            }
        }

        /// <summary>
        /// Applies the same visibility to this controller and to each direct child, and the same
        /// onComplete is handed to every one of those calls.
        /// </summary>
        private void SetAllViewIsVisible(bool visible, bool animated, Action onComplete = null)
        {
            SetViewIsVisible(visible, animated, onComplete);

            foreach (ViewController child in Children)
            {
                child.SetViewIsVisible(visible, animated, onComplete);
            }
        }

        /// <summary>
        /// If we're appearing in AND animating then null out onComplete action until we're
        /// done with the intro animation.
        /// </summary>
        /// <param name="visible"></param>
        /// <param name="animated"></param>
        /// <param name="onComplete"></param>
        public override void SetViewIsVisible(bool visible, bool animated, Action onComplete = null)
        {
            // The held-back path applies only when an intro is running, the view is currently
            // hidden and it is being shown; hiding, or showing an already visible view, passes
            // onComplete straight through.
            if (IsAnimating && !IsViewVisible && visible)
            {
                base.SetViewIsVisible(visible, animated, () =>
                {
                    EndIntroAnimation();
                    IsAnimating = false;
                    onComplete.SafeCall();
                });
            }
            else
            {
                base.SetViewIsVisible(visible, animated, onComplete);
            }
        }

        /// <summary>
        /// Lets each frame finish its intro in the current DisplayMode with its own index; frames
        /// of other avatar types are skipped, as in StartIntroAnimation.
        /// </summary>
        private void EndIntroAnimation()
        {
            int count = RoundPlayerFrameUIViewControllers.Count;
            for(int index = 0; index < count; ++index)
            {
                var controller = RoundPlayerFrameUIViewControllers[index];
                RoundPlayerFrameUIViewController playerController = controller as RoundPlayerFrameUIViewController;

                if (playerController != null)
                {
                    playerController.EndIntroAnimation(DisplayMode, index);
                }
            }
        }

        /// <summary>
        /// Indices 0 to 2 map to fixed slots; any other index gives None.
        /// </summary>
        private PlayerUIPosition GetPreviousPositionByPlayerIndex(int index)
        {
            switch(index)
            {
                case 0:
                    return PlayerUIPosition.Middle;
                case 1:
                    return PlayerUIPosition.Right;
                case 2:
                    return PlayerUIPosition.Left;
            }
            return PlayerUIPosition.None;
        }
    }
}
