/*
 * A single row in the social challenge list that shows the opponent, rank, last activity and one
 * action button. SetStatus turns the game list item into a TurnStatus, and the Status setter picks
 * the button label from it. GameCompleted then overrides the button, bonus and crown for finished
 * games. Pressing the button raises a different event for each status, and the nudge collider
 * covers the disabled button while nudging is off during the opponent's turn. The other Set
 * methods only write labels.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu
{
    using System;
    using System.Collections.Generic;

    using UnityEngine;

    using MeldeVex.Client.Assets.Scripts.Configuration;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Utilities;
    using MeldeVex.Client.Assets.Scripts.Utilities.SwipeableEntry;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common.Extensions;
    using MeldeVex.Common.Models.TurnBasedAsync;
    using TorneVik.Client.Services;

    public class SocialChallengeEntryView : SwipeableEntryView
    {
        /// <summary>
        /// The status decides both the button label and which event a button press raises.
        /// </summary>
        public enum TurnStatus
        {
            DevicePlayerTurn,
            OpponentTurn,
            ChallengeRequest,
            GameOverResults,   // Game over, but no award to look at--so just need button that says RESULTS
            CompletedGame      // Game over, accolades to look at
        }

        /// <summary>
        /// Container for the spawned player profile; it is internal so that code outside the class
        /// can place content in it.
        /// </summary>
        [SerializeField]
        internal Transform PlayerProfileSpawnContainer;
        [SerializeField]
        private GameObject _inProgressContainer;
        [SerializeField]
        private List<UILabel> _opponentNameLabels;
        [SerializeField]
        private GameObject _actionButtonContainer;
        [SerializeField]
        private UIButton _actionButton;
        [SerializeField]
        private UILabel _actionButtonLabel;

        [Header("Their Turn Prefab")]
        [SerializeField]
        private GameObject _theirTurnInviteBadge;
        /// <summary>
        /// Takes presses while the action button is disabled for nudging, and raises
        /// NudgeDisabledColliderPressed.
        /// </summary>
        [SerializeField]
        private UIButton _theirTurnNudgeDisabledCollider;

        // Their Turn & Completed Games Prefabs
        [Header("Their Turn / Completed Games Prefabs")]
        [SerializeField]
        private UILabel _statusLabel;
        [SerializeField]
        private GameObject _bonusRoot;
        [SerializeField]
        private UILabel _bonusLabel;
        [SerializeField]
        private GameObject _crown;

        [Header("Rank")]
        [SerializeField]
        private UILabel _rankLabel;
        [SerializeField]
        private UILabel _rankTitleNameLabel;

        private TurnStatus _status;
        internal event EventHandler YourTurnPressed;
        internal event EventHandler TheirTurnPressed;
        internal event EventHandler AcceptGamePressed;
        internal event EventHandler NudgeDisabledColliderPressed;

        /// <summary>
        /// Settable by callers; nothing in this class reads it.
        /// </summary>
        public DateTime? LastActivityTime { get; set; }

        internal Transform WidthStretchTransform
        {
            // Write-only: assigning a transform stretches the row to that width through its
            // GridCellStretch component.
            set { GetComponent<GridCellStretch>().StretchToWidth(value); }
        }

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return View.HardwareBackButtonSupport.Ignore; }
        }

        /// <summary>
        /// OpponentTurn has no case, so the label keeps whatever text it last had; ChallengeRequest
        /// is handled before the switch.
        /// </summary>
        public TurnStatus Status
        {
            get { return _status; }
            private set
            {
                _status = value;
                if (value == TurnStatus.ChallengeRequest)
                {
                    _actionButtonLabel.text = "RESPOND";
                }
                else
                {
                    switch (value)
                    {
                        case TurnStatus.DevicePlayerTurn:
                            {
                                _actionButtonLabel.text = "PLAY";
                                break;
                            }
                        case TurnStatus.GameOverResults:
                            {
                                _actionButtonLabel.text = "RESULTS";
                                break;
                            }
                        case TurnStatus.CompletedGame:
                            {
                                _actionButtonLabel.text = "REMATCH";
                                break;
                            }
                    }
                }
            }
        }

        /// <summary>
        /// Has no effect unless Status is already OpponentTurn, so Status has to be set before
        /// this. Disabling the button shows the collider that lies under it.
        /// </summary>
        internal bool NudgeEnabled
        {
            set
            {
                if (Status != TurnStatus.OpponentTurn) return;
                _actionButton.isEnabled = value;
                _theirTurnNudgeDisabledCollider.gameObject.SafeSetActive(!value);
            }
        }

        internal bool ChatEnabled
        {
            set
            {
                // The left button belongs to the base swipeable row and may be absent, in which
                // case the value is ignored.
                if (_leftButton != null)
                {
                    _leftButton.isEnabled = value;
                }
            }
        }

        /// <summary>
        /// Hides the bonus label, crown and bonus root until GameCompleted decides whether to show
        /// them, and hooks up both click handlers.
        /// </summary>
        protected override void OnAwake()
        {
            base.OnAwake();
            _actionButtonContainer.SafeActivate();
            _bonusLabel.SafeDeactivate();
            _crown.SafeDeactivate();
            _bonusRoot.SafeDeactivate();
            _actionButton.RegisterOnClickDelegateIfButtonNotNull(OnActionButtonPressed);
            _theirTurnNudgeDisabledCollider.RegisterOnClickDelegateIfButtonNotNull(OnNudgeDisabledColliderPressed);
        }

        /// <summary>
        /// With no date the label is cleared; otherwise the text is picked by completion, e.g. a
        /// finished game gives "Game Ended: " followed by the FormattedTimeSince text of the date.
        /// </summary>
        internal void SetStatusDescriptionLabel(DateTime? lastPlayedDate, bool gameIsCompleted)
        {
            if (!lastPlayedDate.HasValue)
            {
                _statusLabel.SafeSetText(string.Empty);
                return;
            }

            string status = gameIsCompleted ? "Game Ended: {0}" : "Last played: {0}";
            _statusLabel.SafeSetText(string.Format(status, lastPlayedDate.Value.FormattedTimeSince()));
        }

        /// <summary>
        /// The same upper-cased opponent name goes into every listed label.
        /// </summary>
        internal void SetMatchHeader(string opponent)
        {
            foreach (var label in _opponentNameLabels)
            {
                label.text = opponent.ToUpper();
            }
        }

        internal void SetRankTitleName(string rankTitleName)
        {
            _rankTitleNameLabel.SafeSetText(rankTitleName);
        }

        internal void SetRankValue(string rankValue)
        {
            _rankLabel.SafeSetText(rankValue);
        }

        /// <summary>
        /// The order of the checks sets the priority: a completed flag comes first, then game over
        /// for results, so a resigned game that is also over for results shows RESULTS rather than
        /// taking the completed path.
        /// </summary>
        internal void SetStatus(bool gameIsCompleted, TurnBasedGameListItem game, bool currentPlayerIsDevicePlayer)
        {
            var gameStatus = game.Status;
            if (gameIsCompleted)
            {
                GameCompleted(game);
            }
            else if (game.IsGameOverForResults())
            {
                Status = TurnStatus.GameOverResults;
            }
            else if (game.Status == TorneVik.Common.GameStatus.Resigned)
            {
                // Consider a resigned game completed.
                GameCompleted(game);
            }
            else if (game.MustRespondToGameRequest())
            {
                Status = TurnStatus.ChallengeRequest;
            }
            else if (currentPlayerIsDevicePlayer)
            {
                Status = TurnStatus.DevicePlayerTurn;
            }
            else
            {
                Status = TurnStatus.OpponentTurn;
            }
        }

        /// <summary>
        /// Sets Status first, which writes "REMATCH", so the resignation texts further down must
        /// come after it to overwrite that label.
        /// </summary>
        private void GameCompleted(TurnBasedGameListItem game)
        {
            var gameStatus = game.Status;
            Status = TurnStatus.CompletedGame;

            // && binds tighter than ||, so a Tied or Won game always qualifies, while
            // a Resigned one needs the device player to have won too.
            bool hasRewardsOrTies = gameStatus.EqualsAny(TorneVik.Common.GameStatus.Tied, TorneVik.Common.GameStatus.Won) ||
                gameStatus == TorneVik.Common.GameStatus.Resigned && game.IsGameCompletedAndDevicePlayerWon();
            
            // player 1 surrendered, in the original game logic, if it's resigned
            // but the player was player 1, he may have declined so we need to 
            // check that and update the message accordingly
            bool playerOneResignedForSavedGame = game.IsPlayerOneDevicePlayer() &&
                game.Status == TorneVik.Common.GameStatus.Resigned;

            // Takes the case where the device player is not player one and the game was resigned
            // or rejected.
            bool playerOneResignedForNewGame = !game.IsPlayerOneDevicePlayer() &&
                ((game.Status == TorneVik.Common.GameStatus.Resigned) ||
                    game.Status == TorneVik.Common.GameStatus.Rejected);
            
            // When this is true, the crown and bonus root stay hidden even though the button and
            // bonus label are shown.
            bool playerWonByOpponentsDesign = game.IsGameCompletedAndDevicePlayerWon();
         
            // The button itself is hidden when there are no rewards or ties, so the resignation
            // text below is written to a hidden button.
            _actionButton.gameObject.SafeSetActive(hasRewardsOrTies);
            _bonusLabel.SafeSetActive(hasRewardsOrTies);
            _crown.SafeSetActive(hasRewardsOrTies && !playerWonByOpponentsDesign);
            _bonusRoot.SafeSetActive(hasRewardsOrTies && !playerWonByOpponentsDesign);

            if (!hasRewardsOrTies)
            {
                // The later checks override the default. For example, Resigned with the device
                // player as player one and not winning gives "REQUEST DECLINED", while Rejected
                // with the device player not player one gives "YOU DECLINED".
                string buttonText = "YOU RESIGNED";

                if (playerOneResignedForSavedGame)
                {
                    buttonText = "REQUEST DECLINED";
                }
                else if (playerOneResignedForNewGame)
                {
                    buttonText = "YOU DECLINED";
                }

                _actionButtonLabel.text = buttonText;
            }
            else
            {
                // The multiplier is read from the social challenge configuration each time this is
                // built.
                _bonusLabel.SafeSetText(string.Format("x{0} REWARDS!", GameConfigurations.SocialChallenge.RematchBonusMultiplier));
            }
        }

        /// <summary>
        /// Every status other than OpponentTurn and ChallengeRequest raises YourTurnPressed, so
        /// PLAY, RESULTS and REMATCH presses all share that one event.
        /// </summary>
        public void OnActionButtonPressed()
        {
            switch (Status)
            {
                case TurnStatus.OpponentTurn:
                    // Nudging turns itself off on press, which disables the button and shows the
                    // collider before listeners run.
                    NudgeEnabled = false;
                    TheirTurnPressed.InvokeIfNotNull(this);
                    break;
                case TurnStatus.ChallengeRequest:
                    AcceptGamePressed.InvokeIfNotNull(this);
                    break;
                default:
                    YourTurnPressed.InvokeIfNotNull(this);
                    break;
            }
        }

        /// <summary>
        /// Called when the collider over the disabled nudge button is tapped.
        /// </summary>
        public void OnNudgeDisabledColliderPressed()
        {
            NudgeDisabledColliderPressed.InvokeIfNotNull(this);
        }
    }
}
