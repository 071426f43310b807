/*
 * Keeps the player's progress through the tutorial and drives the tutorial overlay prompts.
 * Completed prompts are kept in a TutorialModel that is loaded from the disk cache when the
 * singleton is built and saved again after every change. A "skip all" flag can make most prompts
 * count as done. Event counters are held only in memory, and the round, keyboard and wheel helpers
 * read them to shape the forced first game. Only one prompt view and one completion callback exist
 * at a time, so showing a new prompt first hides the current one. Login and safety-valve code
 * complete whole groups of prompts based on the player's level and XP, and can ask the server to
 * award the XP needed for level 2.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Components.Board;
using MeldeVex.Client.Assets.Scripts.Components.Keyboard;
using MeldeVex.Client.Assets.Scripts.Components.Results;
using MeldeVex.Client.Assets.Scripts.Components.Rounds.Tutorial;
using MeldeVex.Client.Assets.Scripts.Components.Select;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Services.WorldTourLeaderboards;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Common.Models.TurnBasedAsync;
using MeldeVex.Common.Models.Tutorial;

using TorneVik.Client.Services;
using TorneVik.Common;

using Debug = UnityEngine.Debug;

namespace MeldeVex.Client.Assets.Scripts.Services.Tutorial
{
    public class TutorialService : Singleton<TutorialService>
    {
        #region Constants

        /// <summary>
        /// Offset added to a target's position, in its parent's local space, to place the
        /// feature-intro arrow. For example, a target at local (100, -50, 0) puts the arrow at
        /// (125, 130, 0).
        /// </summary>
        private readonly Vector3 _menuWorldTourTutorialArrowPositionOffset = new Vector3(25f, 180f, 0f);

        /// <summary>
        /// Candidates for GetNextWorldTourMenuPrompt, checked in this order; the first one that is
        /// not completed and is unlocked wins. OpenedFastPlay is not in this list, so it is never
        /// picked from here.
        /// </summary>
        private static readonly List<TutorialPrompt> PromptsOnWorldTourMenu = new List<TutorialPrompt>
        {
            TutorialPrompt.OpenedSocialChallenges,
            TutorialPrompt.OpenedEventLobby,
            TutorialPrompt.OpenedWorldTourLeaderboard
        };
        /// <summary>
        /// These prompts are neither completed by SetSkipAllTutorials nor reported as completed by
        /// HasCompletedPrompt while the skip flag is set, so they still run for skipping players.
        /// </summary>
        private static readonly List<TutorialPrompt> ExcludedPromptsFromSkipping = new List<TutorialPrompt>
        {
            TutorialPrompt.OpenedFastPlay,
            TutorialPrompt.ShowProductPlacementPromptOnWorldTourMenu
        };

        #endregion

        #region Constructors / Init

        /// <summary>
        /// With the error flag set to true, any direct `new TutorialService()` is a compile error,
        /// and callers use Instance.
        /// </summary>
        [Obsolete("Use instance property to access singleton", true)]
        public TutorialService()
        {
            // Counters start empty on each launch; unlike the model they are never written to
            // disk.
            EventCounter = new Dictionary<TutorialEvent, int>();

            // The model must be loaded before the next lines, because InPreShow and
            // HasCompletedPrompt read it. If nothing is cached, a fresh model means no prompt has
            // been completed.
            _tutorialModel = DiskBasedCache.Get<TutorialModel>(WheelCacheKeys.Tutorial) ?? new TutorialModel();

            // Syncs the PlayerPrefs flag with the loaded model, so static callers that have no
            // instance see the same pre-show state.
            InPreShowStatic = InPreShow;

            // The collectables prompt not being completed is taken to mean the tutorial
            // collectables were never earned, so one Keychain and one WheelHat are removed from
            // the local inventory.
            if (!HasCompletedPrompt(TutorialPrompt.ShowCollectablesTutorialPrompt)) //force remove extra collectables
                RemoveTutorialCollectibles();

            // PromptVC is still null here, so this only sets the backing field that later prompts
            // copy.
            AllowInput = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// The single prompt view on screen, or null. HidePrompt sets it to null as soon as removal
        /// starts, even if the view is still animating out.
        /// </summary>
        private TutorialPromptViewController PromptVC { get; set; }
        /// <summary>
        /// Single slot for the current prompt's completion action; a new prompt overwrites it, and
        /// InvokeCompleteCallback empties it before calling it.
        /// </summary>
        private Action PromptCallback { get; set; }

        public bool ShowEditNameTutorial => GameConfigurations.Tutorial.EnterNameTutorial;

        /// <summary>
        /// Stored as 0 while in pre-show and 1 once cleared; with no stored value it defaults to 0,
        /// so a fresh install reads as in pre-show.
        /// </summary>
        public static bool InPreShowStatic
        {
            get { return PlayerPrefs.GetInt("PRE_SHOW_TUTORIAL_CLEARED", 0) == 0; }
            private set { PlayerPrefs.SetInt("PRE_SHOW_TUTORIAL_CLEARED", value ? 0 : 1); }
        }

        /// <summary>
        /// The same pre-show check as the static flag, but read from the model, so it also returns
        /// false while the skip flag is set.
        /// </summary>
        public bool InPreShow => !HasCompletedPrompt(TutorialPrompt.CompletedTutorialShow);
        public bool NeedVeryFirstSpin => !HasCompletedPrompt(TutorialPrompt.WheelEnabled);
        public bool IsSecondShow => HasCompletedPrompt(TutorialPrompt.CompletedTutorialShow);
        /// <summary>
        /// "After second show" is keyed on the first-location and collectables prompt being done,
        /// not on any show counter.
        /// </summary>
        public bool AfterSecondShow => HasCompletedPrompt(TutorialPrompt.ShowFirstLocationAndCollectablesTutorialPrompt);
        public bool CanLeaveWorldTourShow => HasCompletedPrompt(TutorialPrompt.CompletedForcedWorldTour);
        /// <summary>
        /// True once the player's level reaches the highest unlock level of the five listed
        /// features. For example, unlock levels 3, 5, 4, 6 and 7 give 7, so a level-7 player counts
        /// as past the tutorial.
        /// </summary>
        public bool ShouldHaveCompletedTutorial
        {
            get
            {
                // Achievement data is dereferenced right after this assert, so server data has to
                // be loaded before this is read.
                WoFDebug.Assert(!(AchievementService.Instance.AchievementData == null),
                    "At this point, we should already reload all server data, why achievement data still null?");
                return AchievementService.Instance.AchievementData.Level >= Mathf.Max(
                           GameConfigurations.EventLobby.UnlockLevel,
                           GameConfigurations.Tournament.UnlockLevel,
                           GameConfigurations.SocialChallenge.UnlockLevel,
                           GameConfigurations.PuzzleShare.UnlockLevel,
                           GameConfigurations.WorldTourLeagues.UnlockLevel);
            }
        }

        /// <summary>
        /// Setting this also updates a prompt that is already showing; new prompts copy the value
        /// when they are created.
        /// </summary>
        public bool AllowInput
        {
            get { return _allowInput; }
            set
            {
                _allowInput = value;
                if (PromptVC != null)
                    PromptVC.AllowInput = _allowInput;
            }
        }

        /// <summary>
        /// Builds a successful show-end response on the client, with no server call: the first
        /// available location, a SocialChallenge show type, and one "Stars" prize equal to the
        /// device player's money in the current show. It needs a current show with a result and at
        /// least one available location.
        /// </summary>
        public Response<MeldeVex.Common.Models.Shows.ShowEndResponseBase> FakeShowEndResponse
        {
            get
            {
                var validLocations = InventoryManager.Instance.GetAvailableLocations(false);
                // Index 0 is used rather than a newly unlocked location, so the fake result never
                // moves the player on to the next location.
                LocationInfo lastLocation = validLocations[0]; //do not fake unlocking next location

                var currentShow = ShowService.Instance.CurrentShow;
                var currentShowResult = currentShow.ShowResult;
                var deviceUserScore = currentShowResult.GetMoneyOfPlayerWithId(currentShowResult.DevicePlayerClone.UserId);

                var prizesWon = new List<Prize>
                {
                    //mimic normal stars award
                    new Prize("Stars", deviceUserScore)
                };

                return new Response<MeldeVex.Common.Models.Shows.ShowEndResponseBase>
                {
                    Data = new MeldeVex.Common.Models.Shows.ShowEndResponse
                    {
                        LocationId = lastLocation.Location.Id,
                        ShowType = ShowType.SocialChallenge,
                        PrizesWon = prizesWon
                    },
                    Error = null,
                    IsSuccess = true
                };
            }
        }

        //mimic the actual game list items. Make sure it is in the start async stage
        public TurnBasedGameListItem FakeSocialGameListItem
        {
            // Each read builds a new single-player item for the device user on turn 2 with status
            // Playing, under the fixed id that IsFakeSocialGame checks for.
            get
            {
                var deviceUserId = UserService.Instance.DeviceUserDtoId;
                return new TurnBasedGameListItem
                {
                    GameId = "tutorial-fake-show",
                    PlayerIds = new List<int> {deviceUserId},
                    CurrentPlayerId = deviceUserId,
                    CurrentTurn = 2,
                    StartContext = StartContext.SinglePlayer,
                    Status = GameStatus.Playing,
                    StartDate = DateTime.UtcNow
                };
            }
        }

        /// <summary>
        /// Matches either the fixed fake game id or any game whose players include the service's
        /// tutorial fake player id, so fake games made elsewhere are recognized too.
        /// </summary>
        public bool IsFakeSocialGame(TurnBasedGameListItem game)
        {
          return game.GameId == "tutorial-fake-show" ||
                 game.PlayerIds.Contains(SocialChallengeGamesService.Instance.TutorialFakePlayerId);
        }

        public bool SuppressSkipTutorialStateChange { get; set; }
        #endregion

        #region SkipTutorial

        private bool _allowInput;

        private bool _skipAllTutorials;
        /// <summary>
        /// When skip is true, every prompt except the excluded ones is written into the model with
        /// analytics suppressed. The flag is set only after that loop: if it were set first,
        /// HasCompletedPrompt would already return true and CompletePrompt would persist nothing.
        /// Passing false only clears the flag, and prompts already saved stay completed.
        /// </summary>
        private void SetSkipAllTutorials(bool skip)
        {
            if (skip)
            {
                // The open prompt is removed first, so no prompt is left on screen for a step that
                // is about to be marked done.
                HidePrompt();

                var tutorialPrompts = Enum.GetValues(typeof (TutorialPrompt));
                foreach (TutorialPrompt promptType in tutorialPrompts)
                {
                    if (!ExcludedPromptsFromSkipping.Contains(promptType))
                        CompletePrompt(promptType, true, true);
                }
                
                // CompletePrompt already saves for each prompt; this final save also covers the
                // case where every prompt was already complete.
                SaveTutorialData();
            }
            _skipAllTutorials = skip;
        }

        public bool GetSkipAllTutorials()
        {
            return _skipAllTutorials;
        }

        public bool ForcingDestinationActivity { get; set; }

        /// <summary>
        /// Completes and saves the prompts, then raises an event so listeners can react to the
        /// forced completion.
        /// </summary>
        public void MarkAllTutorialsComplete()
        {
            SetSkipAllTutorials(true);
            DomainEvents.Raise(new TutorialsForceCompletedEvent());
        }
        #endregion

        #region Prompts     

        //parallel
        public Coroutine ShowPromptAndWaitForClick(string prefabName)
        {
            // Runs on the shared coroutine host, so callers can yield the returned Coroutine to
            // wait until the prompt finishes.
            return CoEx.Instance.StartCoroutine(Co_ShowPromptAndWaitForClick(prefabName));
        }
        /// <summary>
        /// Waits one frame at a time until the prompt's completion callback clears the local flag.
        /// If ShowPrompt finishes at once (empty name, or the same prompt already showing), the
        /// loop never yields.
        /// </summary>
        public IEnumerator Co_ShowPromptAndWaitForClick(string prefabName)
        {
            var waitingforContinue = true;
            ShowPrompt(prefabName, () => { waitingforContinue = false; });
            while (waitingforContinue)
            {
                yield return null;
            }
        }

        public void ShowPrompt(string promptPrefabName, Action onComplete = null)
        {
            ShowPrompt(promptPrefabName, onComplete, null);
        }

        public void ShowPrompt(string promptPrefabName, Action onComplete, Action onPromptDisappear)
        {
            // Passing string.Empty as the params argument gives a one-element text argument array
            // holding an empty string, not an empty array.
            ShowPromptCustomTextArgs(promptPrefabName, onComplete, null, null, null, null, null, onPromptDisappear, string.Empty);
        }

        public void ShowPromptWithTarget(string promptPrefabName, Transform target,
            Vector3? customArrowUIPosition = null, Action onComplete = null, Action onTargetParentChanged = null, Action onPromptDisappear = null)
        {
            ShowPromptCustomTextArgs(promptPrefabName, onComplete, onTargetParentChanged, target, null, null, customArrowUIPosition, onPromptDisappear, string.Empty);
        }

        public void ShowPromptWithBoardTilePosition(string promptPrefabName, Vector3 boardTile3DWorldPosition)
        {
            // The tile's 3D world position is projected into UI space through the world and UI
            // cameras, then shifted.
            var arrowUIPosition = ComputeArrowUIPositionFromBoardTilePosition(boardTile3DWorldPosition);
            var arrowUIPositionNullable = new Vector3?(arrowUIPosition);
            // The prompt shown here is always "Tut_SelectTrialHintTile", with no callbacks and the
            // computed arrow position.
            ShowPromptWithCustomOptions("Tut_SelectTrialHintTile", null, null, null, null, null, arrowUIPositionNullable);
        }

        private Vector3 ComputeArrowUIPositionFromBoardTilePosition(Vector3 boardTile3DWorldPosition)
        {
            var screenPoint = boardTile3DWorldPosition.Convert3DWorldPositionToUiPosition(UIService.Instance.WorldSpace3DCamera, UIService.Instance.UiCamera, UIService.Instance.UIRoot);
            // Moves the arrow 25 left and 140 below the tile's projected point. For example, a
            // tile at (300, 200) gives (275, 60, 0).
            var xOffset = -25f;
            var yOffset = -140f;
            return new Vector3(screenPoint.x + xOffset, screenPoint.y + yOffset, 0f);
        }
        
        public void ShowPromptWithCustomOptions(string promptPrefabName,
            Action onComplete = null,
            Transform target = null,
            Action onTargetParentChanged = null,
            string customViewName = null,
            TutorialUserInputMode? customUserInputMode = null,
            Vector3? customArrowUIPosition = null,
            Action onPromptDisappear = null)
        {
            ShowPromptCustomTextArgs(promptPrefabName, onComplete, onTargetParentChanged, target, customViewName, customUserInputMode, customArrowUIPosition, onPromptDisappear, string.Empty);
        }

        /// <summary>
        /// Central prompt builder that all the ShowPrompt overloads call. A prompt comes from a
        /// Resources prefab, a custom view, or both. The completion callback runs once: when the
        /// player dismisses the prompt, when the arrow or intro finishes, or right after it becomes
        /// visible, depending on the arrow and input mode.
        /// </summary>
        public void ShowPromptCustomTextArgs(string promptPrefabName,
            Action onComplete = null,
            Action onTargetParentChanged = null,
            Transform target = null,
            string customViewName = null,
            TutorialUserInputMode? customUserInputMode = null,
            Vector3? customArrowUIPosition = null,
            Action onPromptDisappear = null,
            params string[] customTextArgs)
        {
            bool usePromptSpec = !string.IsNullOrEmpty(promptPrefabName);
            bool useCustomView = !string.IsNullOrEmpty(customViewName);
            // With neither a prefab nor a view there is nothing to show, so the caller continues
            // at once.
            if (!usePromptSpec && !useCustomView)
            {
                CoEx.SafeCall(onComplete);
                return;
            }
            // A repeat request for the prompt already on screen does not rebuild it. The caller's
            // callback runs now, and the existing prompt keeps its own callback.
            if (PromptVC != null && PromptVC.IsPrompt(promptPrefabName))
            {
                CoEx.SafeCall(onComplete);
                return;
            }
            // Only one prompt can exist, so the current one is removed before PromptCallback and
            // PromptVC are replaced.
            HidePrompt();
            var promptModel = usePromptSpec ? InstantiatePromptModel(promptPrefabName) : null;

            PromptCallback = onComplete;

            WoFDebug.Assert(PromptVC == null, "PromptVC was not cleaned up before showing new prompt");
            // A null view name makes the default prompt view be used.
            PromptVC = ViewControllerExtensions.InstantiateUiViewController<TutorialPromptViewController>(useCustomView ? customViewName : null, false);
            PromptVC.AllowInput = AllowInput;
            PromptVC.PromptSpecPrefabName = promptPrefabName; //to prevent duplcate tutorial showing
            PromptVC.Target = target;
            PromptVC.OnTargetParentChanged = onTargetParentChanged;
            PromptVC.PromptWillDisappear = onPromptDisappear;

            ViewManager.Instance.AddViewController(PromptVC);

            if (usePromptSpec)
            {
                // Dismissing the prompt hides it first and runs the stored completion only after
                // the removal finishes.
                PromptVC.Init(promptModel, () => HidePrompt(InvokeCompleteCallback), customTextArgs);
            }
            else
            {
                // Custom-view-only prompts have no model to set the input mode, so the given mode
                // is used directly, and the back button is absorbed so it cannot skip the prompt.
                PromptVC.SetInputMode(customUserInputMode, false, () => HidePrompt(InvokeCompleteCallback));
                PromptVC.EnableHardwareBackButtonAbsorption(true);
            }

            bool useArrow = usePromptSpec && promptModel != null && promptModel.UseArrow;
            // ArrowLocalPosition is local to UIRoot and is turned into a world point here.
            Vector3 arrowPosition = useArrow ? UIService.Instance.UIRoot.transform.TransformPoint(promptModel.ArrowLocalPosition) : Vector3.zero;

            // A custom position replaces the model's and is also treated as UIRoot-local, but it
            // only has an effect when the model turns the arrow on.
            if (customArrowUIPosition.HasValue)
            {
                arrowPosition = UIService.Instance.UIRoot.transform.TransformPoint(customArrowUIPosition.Value);
            }

            // Input mode comes from the model, defaults to None with no model, and a custom mode
            // overrides both.
            var userInputMode = usePromptSpec && promptModel != null ? promptModel.UserInputMode : TutorialUserInputMode.None;
            if (customUserInputMode.HasValue)
                userInputMode = customUserInputMode.Value;

            // Runs after the show animation. Exactly one branch may finish the prompt right away;
            // if none applies, completion waits for the dismissal callback passed to Init or
            // SetInputMode.
            PromptVC.SetViewIsVisible(true, true, () =>
            {
                // PromptVC is set to null by HidePrompt, including from SetSkipAllTutorials, so a
                // prompt hidden during its animation still releases its caller.
                if (PromptVC == null) //if player disabled tutorial while this prompt is showing.
                {
                    InvokeCompleteCallback();
                } 
                else if (useArrow)
                {
                    // The completion callback is passed to the arrow only in FullScreen mode; in
                    // other modes the arrow is just placed.
                    PromptVC.SetArrowLocation(arrowPosition,
                        userInputMode == TutorialUserInputMode.FullScreen ? (Action) InvokeCompleteCallback : null);
                }
                else if (!usePromptSpec)
                {
                    PromptVC.PlayArrowIntro(InvokeCompleteCallback);
                }
                else if (userInputMode == TutorialUserInputMode.None)
                {
                    // A prompt spec that takes no input only informs, so the caller continues as
                    // soon as it is visible.
                    InvokeCompleteCallback();
                }
            });

            // The instantiated prefab copy only served as a data source for Init and the arrow
            // values, which are already taken, so it is destroyed.
            if (usePromptSpec && promptModel != null)
                UnityEngine.Object.Destroy(promptModel.gameObject);
        }

        private TutorialPromptModel InstantiatePromptModel(string promptPrefabName)
        {
            WoFDebug.LogFormatted("Loading tutorial prefab {0}", promptPrefabName);

            // Prefabs must be under a Resources "Tutorial" folder. A missing prefab only triggers
            // the asserts, and the component returned may be null.
            var path = string.Format("Tutorial/{0}", promptPrefabName);
            var prefab = Resources.Load<GameObject>(path);
            WoFDebug.AssertFormatted(prefab != null, "Missing Tutorial Prefab {0}", promptPrefabName);

            var newPromptObject = GameObject.Instantiate(prefab);
            WoFDebug.AssertFormatted(newPromptObject != null, "Missing Tutorial Prefab {0}", promptPrefabName);

            return newPromptObject.GetComponent<TutorialPromptModel>();
        }

        /// <summary>
        /// The slot is emptied before the call so the callback runs at most once, and so a callback
        /// that shows a new prompt does not have its own new callback erased.
        /// </summary>
        private void InvokeCompleteCallback()
        {
            var callback = PromptCallback;
            PromptCallback = null;
            CoEx.SafeCall(callback);
        }

        /// <summary>
        /// PromptVC is set to null right away while ViewManager removes the view, so a new prompt
        /// can be shown at once; onComplete is passed to the removal.
        /// </summary>
        public void HidePrompt(Action onComplete = null)
        {
            if (PromptVC == null)
            {
                CoEx.SafeCall(onComplete);
                return;
            }

            ViewManager.Instance.RemoveViewController(PromptVC, onComplete); 
            PromptVC = null;
        }

        /// <summary>
        /// Hides only if the named prompt is the one showing; otherwise the callback runs and the
        /// current prompt stays.
        /// </summary>
        public void HidePrompt(string promptPrefabName, Action onComplete = null)
        {
            if (PromptVC != null && PromptVC.IsPrompt(promptPrefabName))
            {
                HidePrompt(onComplete);
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }
      
        /// <summary>
        /// Keeps the current prompt if it matches any of the given names and hides it otherwise.
        /// With no prompt shown, or with an empty name list and a prompt shown, the behaviour
        /// follows the same two paths.
        /// </summary>
        public void HidePromptExcept(Action onComplete = null, params string[] promptPrefabNames)
        {
            if (PromptVC != null)
            {
                foreach (var prompt in promptPrefabNames)
                {
                    if (PromptVC.IsPrompt(prompt))
                    {
                        CoEx.SafeCall(onComplete);
                        return;
                    }
                }

                HidePrompt(onComplete);
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }

        /// <summary>
        /// Completing CompletedTutorialShow also clears the static pre-show PlayerPrefs flag.
        /// </summary>
        public void CompletePreShowPrompts()
        {
            CompletePrompt(TutorialPrompt.ShowIntroMoveTutorialPrompt);
            CompletePrompt(TutorialPrompt.CompletedTutorialShow);
            CompletePrompt(TutorialPrompt.OnlyOnce);
        }
        #endregion

        #region Tutorial Model

        private TutorialModel _tutorialModel;

        /// <summary>
        /// Only assigning a whole model saves it. Changes such as SetShown bypass this setter, so
        /// CompletePrompt saves on its own.
        /// </summary>
        private TutorialModel TutorialModel
        {
            get { return _tutorialModel; }
            set
            {
                _tutorialModel = value;
                SaveTutorialData();
            }
        }
        #endregion

        #region Events

        private Dictionary<TutorialEvent, int> EventCounter { get; set; }

        /// <summary>
        /// Counts start at 1 on the first occurrence. The counts are only in memory and are lost on
        /// restart or ResetEventCounters.
        /// </summary>
        public void EventOccurred(TutorialEvent eventName)
        {
            if (!EventCounter.ContainsKey(eventName))
                EventCounter[eventName] = 0;
            EventCounter[eventName]++;
        }

        private void OnTutorialProgressMade(TutorialPrompt tutorialPrompt)
        {
            OnTutorialProgressMade(GetTutorialAnalyticInfo(tutorialPrompt));
        }

        public void OnTutorialProgressMade(TutorialAnalyticInfo analyticInfo)
        {
            if (analyticInfo != null)
            {
                // GetAndUpdateDuration changes the model's duration as it reads it, so every call
                // here affects the next value reported.
                analyticInfo.Duration = TutorialModel.GetAndUpdateDuration(); //calling this updates the tutorial Duration property
                analyticInfo.Complete = TutorialModel.IsTutorialComplete;

                AnalyticsService.Instance.TrackTutorialProgressMade(analyticInfo);
            }
        }  

        /// <summary>
        /// Reading an unknown event also adds it with count 0; that entry does not change
        /// GetAllEventCount.
        /// </summary>
        public int TimesEventOccurred(TutorialEvent eventType)
        {
            if (EventCounter.ContainsKey(eventType))
            {
                return EventCounter[eventType];
            }
            EventCounter[eventType] = 0;
            return 0;
        }

        /// <summary>
        /// Returns true only on the first call for an event since the counters were last cleared,
        /// and records that occurrence.
        /// </summary>
        public bool TryFirstTimeOccur(TutorialEvent eventType)
        {
            if (TimesEventOccurred(eventType) == 0)
            {
                EventOccurred(eventType);
                return true;
            }
            return false;
        }

        public void ResetEventCounters()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:TutorialService.ResetEventCounters()");
            EventCounter.Clear();
            WoFDebug.Profiler.EndSample();
        }

        /// <summary>
        /// The new model is assigned through the setter, so an empty progress record is saved to
        /// disk at once. The skip flag and the PlayerPrefs pre-show flag are not changed.
        /// </summary>
        public void Reset()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:TutorialService.Reset()");
            ResetEventCounters();
            WoFDebug.Profiler.BeginSample("CUSTOM:TutorialService.Reset()::NewTutorialModel");
            TutorialModel = new TutorialModel();
            WoFDebug.Profiler.EndSample();
            WoFDebug.Profiler.EndSample();
        }

        private void SaveTutorialData()
        {
            WoFDebug.Profiler.BeginSample("CUSTOM:TutorialService.SaveTutorialData()");
            WoFDebug.Log("Saving tutorial data");
            // A clone of the live model is stored rather than the live instance itself.
            var jsonTutorialModel = _tutorialModel.Clone();
            DiskBasedCache.Set(WheelCacheKeys.Tutorial, jsonTutorialModel);
            WoFDebug.Profiler.EndSample();
        }

        public int GetAllEventCount()
        {
            return EventCounter.Sum(pair => pair.Value);
        }

        #endregion
      
        #region Completing Prompts

        /// <summary>
        /// While skipping, every prompt except the excluded ones reads as complete even if the
        /// model has no record of it.
        /// </summary>
        public bool HasCompletedPrompt(TutorialPrompt tutorialPrompt)
        {
            if (GetSkipAllTutorials() && !ExcludedPromptsFromSkipping.Contains(tutorialPrompt))
                return true;

            return TutorialModel.HasShown(tutorialPrompt);
        }

        /// <summary>
        /// Stops at the first completed prompt; an empty list gives false.
        /// </summary>
        public bool HasCompletedAny(params TutorialPrompt[] prompts)
        {
            for (var i = 0; i < prompts.Length; ++i)
                if (HasCompletedPrompt(prompts[i]))
                    return true;
            return false;
        }

        /// <summary>
        /// Stops at the first prompt that is not complete; an empty list gives true.
        /// </summary>
        public bool HasCompletedAll(params TutorialPrompt[] prompts)
        {
            for (var i = 0; i < prompts.Length; ++i)
                if (!HasCompletedPrompt(prompts[i]))
                    return false;
            return true;
        }

        /// <summary>
        /// Each prompt is saved and reported on its own, so n new prompts mean n saves.
        /// </summary>
        public void CompletePrompts(HashSet<TutorialPrompt> prompts)
        {
            foreach (var prompt in prompts)
                CompletePrompt(prompt);
        }

        /// <summary>
        /// Returns true only when this call newly records the prompt. It returns false when the
        /// prompt was already recorded, or when the skip flag makes it read as complete; in that
        /// case nothing is written to the model.
        /// </summary>
        public bool CompletePrompt(TutorialPrompt prompt, bool onlyOnce = true, bool suppressAnalytics = false)
        {
            // The PlayerPrefs flag is updated before the already-completed check, so it is cleared
            // even when the model already had this prompt.
            if (prompt == TutorialPrompt.CompletedTutorialShow)
                InPreShowStatic = false;

            if (HasCompletedPrompt(prompt))
                return false;

            TutorialModel.SetShown(prompt);
            SaveTutorialData();
            
            if(!suppressAnalytics)
                OnTutorialProgressMade(prompt);
            
            return true;
        }      

        #endregion 

        #region Show

        /// <summary>
        /// Only rounds marked as tutorial increase the SecondShowHasEnded count.
        /// </summary>
        public void RoundHasEnded(ShowModel showModel)
        {
            if (showModel.IsTutorial)
                EventOccurred(TutorialEvent.SecondShowHasEnded);
        }

        /// <summary>
        /// A step counts as forced unless TutorialSettings lists it as unforced; the step name is
        /// the enum name.
        /// </summary>
        private TutorialAnalyticInfo GetTutorialAnalyticInfo(TutorialPrompt tutorialPrompt)
        {
            return new TutorialAnalyticInfo
            {
                StepName = tutorialPrompt.ToString(),
                Forced = !TutorialSettings.UnforcedPrompts.Contains(tutorialPrompt)
            };
        }
        #endregion

        #region Login And Server Sync

        /// <summary>
        /// Order matters. High-level players are first marked as done with everything, then the
        /// level-2 groups are applied, and last the XP safety valve runs; at that point the
        /// CompletedTutorialShow prompt is already complete for level-2 players.
        /// </summary>
        public void ProcessLogin()
        {
            if (ShouldHaveCompletedTutorial)
            {
                MarkAllTutorialsComplete();
            }

            if (AchievementService.Instance.AchievementData.Level >= 2)
            {
                UnlockTutorial();
                // Open play needs XP strictly above the total needed for level 2, so a player at
                // exactly that amount gets only the first group.
                if (AchievementService.Instance.AchievementData.XP >
                    AchievementService.Instance.TotalXpNeededForLevel(2))
                {
                    UnlockOpenPlay();
                }
            }
            CheckXPSafetyValveForTutorial();
        }

        private void UnlockTutorial()
        {
            CompletePrompt(TutorialPrompt.ShowIntroMoveTutorialPrompt);
            CompletePrompt(TutorialPrompt.CompletedTutorialShow);
            CompletePrompt(TutorialPrompt.OnlyOnce);
            CompletePrompt(TutorialPrompt.StandardRoundLeaveTutorialPromptSpec, true);
            CompletePrompt(TutorialPrompt.SafetyValveAwardXp);
        }

        private void UnlockOpenPlay()
        {
            CompletePrompt(TutorialPrompt.ShowFirstLocationAndCollectablesTutorialPrompt);
            CompletePrompt(TutorialPrompt.CompletedForcedWorldTour);
            CompletePrompt(TutorialPrompt.ShowPartialKeyInfoNonStoryMode);
        }

        private void RemoveTutorialCollectibles()
        {
            // Takes one of each tutorial collectable out of the local inventory only.
            InventoryService.Instance.AdjustInventoryLocally("C.Keychain", -1);
            InventoryService.Instance.AdjustInventoryLocally("C.WheelHat", -1);
        }
        
        /// <summary>
        /// Forces the safety-valve check even before the tutorial show is complete, and skips the
        /// level-progress cache update. The activity indicator is hidden before the caller's
        /// callback runs.
        /// </summary>
        public void LevelUpToFirstLocation(Action onComplete = null)
        {
            CheckXPSafetyValveForTutorial(forceCheck: true, updateLevelAchievementCache: false, onComplete: () =>
            {
                UIService.Instance.HideActivityIndicator();
                CoEx.SafeCall(onComplete);
            });
        }

        #endregion

        
        #region Route Included Tutorials

        /// <summary>
        /// Returns button states that override the select menu during the forced first show, or
        /// null to keep normal behaviour. The RemainingConsonantsExposed count stands for how many
        /// standard rounds there have been; from 2 on, or at 1 when the player can spin, the result
        /// is null.
        /// </summary>
        public SelectButtonStates DesiredSelectMenuState(bool playerCanSpin)
        {
            //Has to be called when inside standard rounds.
            if (IsSecondShow == false)
            {
                // Every call during the first show counts as a SelectMenu event.
                EventOccurred(TutorialEvent.SelectMenu);
                int numberOfTimesStandardRoundOccurred = TimesEventOccurred(TutorialEvent.RemainingConsonantsExposed);
                //disable buttons appropriately since normally player's ability are removed, while tutorial has them.
                //i.e. player run out of money, or all vowels are guessed
                if (numberOfTimesStandardRoundOccurred < 2 && !playerCanSpin)
                {
                    // With fewer than 2 rounds and no spin possible, only Pass is shown and
                    // enabled, so the player cannot get stuck.
                    return new SelectButtonStates
                    {
                        VowelAvailable = false,
                        SpinAvailable = false,
                        SolveAvailable = false,
                        PassAvailable = true,
                        HintAvailable = false,
                        VowelEnabled = false,
                        SpinEnabled = false,
                        SolveEnabled = false,
                        PassEnabled = true,
                        HintEnabled = false
                    };
                }

                //Special case for very first turn of very first game.
                if (numberOfTimesStandardRoundOccurred == 0)
                {
                    // First turn of the first game: Spin and Solve are offered and Pass is hidden.
                    // Vowel is enabled but not available.
                    return new SelectButtonStates
                    {
                        VowelAvailable = false,
                        SpinAvailable = true,
                        SolveAvailable = true,
                        PassAvailable = false,
                        HintAvailable = false,
                        VowelEnabled = true,
                        SpinEnabled = true,
                        SolveEnabled = true,
                        PassEnabled = false,
                        HintEnabled = false
                    };
                }
            }
            return null;
        }

        /// <summary>
        /// Builds a consonant-only, single-key keyboard for the pre-show guesses, based on event
        /// counts; it returns null once pre-show is done or while solving. Letters already guessed
        /// are always disabled.
        /// </summary>
        public KeyboardSpec DesiredKeyboardSpec(IBoardManagement boardManagement,
            bool solving)
        {
            if (!InPreShow || solving) return null;
            
            var nextHintLetter = Letter.None;
            var disabledLetters = boardManagement.GuessedLetters().ToList();

            var incorrectGuesses = TimesEventOccurred(TutorialEvent.IncorrectLetterGuess);
            var remainingConsonantsEvents = TimesEventOccurred(TutorialEvent.RemainingConsonantsExposed);

            // Help is given once. When the wrong guesses reach the configured threshold, the first
            // remaining consonant is highlighted for this spec and GainedKeyboardHelp is recorded,
            // so later specs have no highlight.
            if (incorrectGuesses >= GameConfigurations.Tutorial.IncorrectGuessesBeforeHelp &&
                TimesEventOccurred(TutorialEvent.GainedKeyboardHelp) == 0)
            {
                EventOccurred(TutorialEvent.GainedKeyboardHelp);

                var remainingConsonants = boardManagement.ConsonantsRemaining();
                nextHintLetter = remainingConsonants.Count > 0 ? remainingConsonants[0] : Letter.None;
            }

            // One wrong guess after the threshold, and before any RemainingConsonantsExposed
            // event, every letter that is not a remaining consonant is disabled. For example, with
            // a threshold of 3, the third wrong guess gives the highlight and the fourth also
            // narrows the keyboard.
            if (incorrectGuesses > GameConfigurations.Tutorial.IncorrectGuessesBeforeHelp &&
                remainingConsonantsEvents == 0)
            {
                var remainingConsonants = boardManagement.ConsonantsRemaining();

                foreach (char t in KeyboardModel.ALPHABET)
                {
                    if (remainingConsonants.Contains((Letter)t)) continue;
                    disabledLetters.Add((Letter)t);
                }
            }
            
            return new KeyboardSpec(
                showPass: false,                   
                allowVowels: false,                  
                showSolve: false,
                enableDelete: false,
                enableSubmit: false,
                showHintButton: false,
                passConfirmationText: "Are you sure you want to pass your turn?",
                oneKeyOnly: true,
                boardEntry: false,
                keyHighlight: nextHintLetter, 
                preDisabledLetters: disabledLetters);
        }

        /// <summary>
        /// Returns the wheel slice to force for the current pre-show spin, or -1 for a normal spin.
        /// A ForceSpin count of n reads WheelSpins[n - 1], so the current spin has to be counted
        /// first; a count above the array length gives -1.
        /// </summary>
        public int DesiredSliceIndex()
        {
            if (!InPreShow)
            {
                return -1;
            }
            var numberOfSpins = TimesEventOccurred(TutorialEvent.ForceSpin);
            var tutSpins = TutorialSettings.StandardRoundTutorial.WheelSpins;
          
            if (numberOfSpins > tutSpins.Length)
            {
                return -1;
            }

            var spinIndex = tutSpins[numberOfSpins - 1];

            return spinIndex;
        }

        /// <summary>
        /// Runs only after the tutorial show is complete, or when forced. If the player is still
        /// short of level-2 XP, the server awards it; otherwise the prompt is just marked done.
        /// </summary>
        public void CheckXPSafetyValveForTutorial(bool forceCheck = false, bool updateLevelAchievementCache = true, Action onComplete = null)
        {
            if ((HasCompletedPrompt(TutorialPrompt.CompletedTutorialShow) || forceCheck))
            {
                var missingXpToFinishPreShowLevels = GetRequiredXpForPreShowFinishedLevel(); 
                if (missingXpToFinishPreShowLevels > 0)
                {
                    SafetyValveAwardXP(updateLevelAchievementCache, onComplete);
                }
                else
                {
                    // we don't give any XP, this is case when these players exited the app (or crash, and force quit) before they finished the pre-show tutorial,
                    // so now they finished pre-show tutorial with the next log-off (force quit), that log-in will report that player has false for TUTORIAL_LEVEL_2(so the player still can play the tutorial),
					// while player reached the desire level, we don't need to give extra XP here.
                    CompletePrompt(TutorialPrompt.SafetyValveAwardXp);
                    CoEx.SafeCall(onComplete);
                }
            }
            else
            {
                CoEx.SafeCall(onComplete);
            }
        }

        /// <summary>
        /// Returns 0 for players at level 2 or above. Otherwise it returns the total XP for level 2
        /// minus current XP; for example, 20 required and 12 earned gives 8. A result of 0 or less
        /// makes the caller award nothing.
        /// </summary>
        public int GetRequiredXpForPreShowFinishedLevel()
        {
            var xpToFinishPreShowLevels = 0;

            if (AchievementService.Instance.AchievementData.Level < 2)
            {
                var tutorialLevelIndex = AchievementService.Instance.GetIndexForLevel(2);
                var xpAtTutorialLevel = AchievementService.Instance.TotalXpNeededForLevelIndex(tutorialLevelIndex);
                // int.MaxValue is treated as "no threshold known", and 20 is used in its place.
                if(xpAtTutorialLevel == int.MaxValue)
                    xpAtTutorialLevel = 20; //last log on is not fulfilled the tutorial

                var deviceXp = AchievementService.Instance.AchievementData.XP;

                xpToFinishPreShowLevels = xpAtTutorialLevel - deviceXp;

                WoFDebug.LogFormatted("Safety valve: awarding {0} XP (current {1}, {2} required for level {3}({4})",
                                xpToFinishPreShowLevels, deviceXp, xpAtTutorialLevel, 2, tutorialLevelIndex);
            }
            return xpToFinishPreShowLevels;
        }

        /// <summary>
        /// The server redeems the level-2 XP reward. On error the player sees an alert whose retry
        /// calls this again with the same arguments; on success the map is refreshed and the
        /// caller's callback runs before the prompt is completed and the awarded event is raised.
        /// </summary>
        private void SafetyValveAwardXP(bool updateLevelAchievementCache, Action onComplete = null)
        {
            UIService.Instance.ShowActivityIndicator("Leveling You Up", true);
            InventoryService.Instance.RedeemTutorialReward(TutorialCategory.XpToLevel2, (response, error) =>
            {
                UIService.Instance.HideActivityIndicator();
                if (error != null)
                {
                    WoFDebug.LogCommonError(error);
                    AlertService.Instance.AlertGenericNetworkError(error, () => SafetyValveAwardXP(updateLevelAchievementCache, onComplete));
                }
                else
                {
                    if (updateLevelAchievementCache && response != null)
                    {
                        // Only the "Stars" adjustment in the response is used as the XP gained for
                        // the level-progress cache.
                        var xpDiff = response.Adjustments.Adjustments.Find(x => x.CommodityKey == "Stars");
                        if (xpDiff != null)
                            AchievementService.Instance.CacheLevelAchievementsProgressMade(xpDiff.Quantity);
                    }

                    GameManager.Instance.RefreshLocalPlayerOnWorldTourMap();
                    CoEx.SafeCall(onComplete);
                    CompletePrompt(TutorialPrompt.SafetyValveAwardXp);
                    DomainEvents.Raise(new XPSafetyValveAwardedEvent());
                }
            });
        }

        #endregion

        #region Prompts on World Tour Menu

        /// <summary>
        /// isLeveledUp checks unlocks against the level from the last level-up info instead of the
        /// current level.
        /// </summary>
        public TutorialPrompt? GetNextWorldTourMenuPrompt(bool isLeveledUp = false)
        {
            foreach (var prompt in PromptsOnWorldTourMenu)
            {
                if (!HasCompletedPrompt(prompt) && IsPromptRequirementFulfilled(prompt, isLeveledUp))
                {
                    return prompt;
                }
            }
            return null;
        }

        /// <summary>
        /// Shows the next pending menu prompt and returns true, or returns false with nothing
        /// shown. getPromptTarget is called whenever a prompt is found.
        /// </summary>
        public bool ShowWorldTourMenuPrompt(Transform targetParent,
            Func<TutorialPrompt, Transform> getPromptTarget = null,
            Action onPromptDisappear = null,
            bool isLeveledUp = false)
        {
            var nextPrompt = GetNextWorldTourMenuPrompt(isLeveledUp);
            if (nextPrompt.HasValue)
            {
                var promptType = nextPrompt.Value;
                var target = getPromptTarget(promptType);
                ShowWorldTourMenuPrompt(promptType, target, targetParent, onPromptDisappear);
                return true;
            }
            
            return false;
        }

        /// <summary>
        /// Prompt types with no case here leave the prefab name null, and the prompt then shows
        /// with the custom view alone.
        /// </summary>
        private void ShowWorldTourMenuPrompt(TutorialPrompt promptType, Transform target, Transform targetParent, Action onPromptDisappear = null)
        {
            string promptPrefabName = null;
            var forceEnterStary= false;
            switch (promptType)
            {
                case TutorialPrompt.OpenedFastPlay:
                    promptPrefabName = "Tut_OpenFastPlay";
                    forceEnterStary = GameConfigurations.Tutorial.ForceEnterFastPlay;
                    break;
                case TutorialPrompt.OpenedSocialChallenges:
                    promptPrefabName = "Tut_OpenSocialChallenge";
                    forceEnterStary = GameConfigurations.Tutorial.ForceEnterSocialChallenge;
                    break;
                case TutorialPrompt.OpenedEventLobby:
                    promptPrefabName = "Tut_OpenEventLobby";
                    forceEnterStary = GameConfigurations.Tutorial.ForceEnterEventLobby;
                    break;
                case TutorialPrompt.OpenedWorldTourLeaderboard:
                    promptPrefabName = "Tut_OpenWorldTourLeaderboard";
                    forceEnterStary = GameConfigurations.Tutorial.ForceEnterWorldTourLeaderboard;
                    break;
            }

            // Force-enter configs make the player tap the feature itself: with input mode None the
            // prompt takes no tap, so only opening the feature moves on. Otherwise any tap
            // dismisses the prompt.
            var userInputMode = forceEnterStary ? TutorialUserInputMode.None : TutorialUserInputMode.FullScreen;

            ShowPromptWithCustomOptions(promptPrefabName,
                () =>
                {
                    CompletePrompt(promptType);
                    CoEx.SafeCall(onPromptDisappear);
                },
                target,
                customViewName: "FeatureIntroTutorialPromptView",
                customUserInputMode: userInputMode,
                customArrowUIPosition: GetCustomArrowPosIfNeeded(promptType, target, targetParent),
                onPromptDisappear: onPromptDisappear);

            // The prompt is recorded as soon as it is shown, so it is not offered again even if
            // the player leaves before it finishes. The completion callback's own CompletePrompt
            // then returns false.
            CompletePrompt(promptType);
        }

        /// <summary>
        /// The three feature buttons use the target's position in targetParent's local space plus
        /// the fixed offset. This value is later treated as a UIRoot-local point. Other prompts
        /// return null and use the prefab's arrow position.
        /// </summary>
        private Vector3? GetCustomArrowPosIfNeeded(TutorialPrompt promptType, Transform target, Transform targetParent)
        {
            switch (promptType)
            {
                case TutorialPrompt.OpenedSocialChallenges:
                case TutorialPrompt.OpenedEventLobby:
                case TutorialPrompt.OpenedFastPlay:
                    return targetParent.InverseTransformPoint(target.position) + _menuWorldTourTutorialArrowPositionOffset;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each feature must be enabled and unlocked at the player's level. The leaderboard prompt
        /// ignores level and needs the player to be Qualified or NotQualified for the active
        /// season. Unknown prompts always pass.
        /// </summary>
        private bool IsPromptRequirementFulfilled(TutorialPrompt promptType, bool isLeveledUp)
        {
            var userLevel = isLeveledUp
                ? AchievementService.Instance.PreviousLevelUpInfo.NewLevel
                : AchievementService.Instance.AchievementData.Level;
            switch (promptType)
            {
                case TutorialPrompt.OpenedSocialChallenges:
                    if (!GameConfigurations.SocialChallenge.Enabled)
                        return false;
                    return userLevel >= GameConfigurations.SocialChallenge.UnlockLevel;
                case TutorialPrompt.OpenedFastPlay:
                    if (!GameConfigurations.FastPlay.Enabled)
                        return false;
                    return userLevel >= GameConfigurations.FastPlay.UnlockLevel;
                case TutorialPrompt.OpenedEventLobby:
                    if (!GameConfigurations.EventLobby.Enabled)
                        return false;
                    return userLevel >= GameConfigurations.EventLobby.UnlockLevel;
                case TutorialPrompt.OpenedWorldTourLeaderboard:
                    if (!GameConfigurations.WorldTourLeagues.Enabled)
                        return false;
                    var status = WorldTourLeaderboardsService.Instance.PlayerStatusForActiveSeason;
                    return status.EqualsAny(PlayerStatusInWTSeason.Qualified, PlayerStatusInWTSeason.NotQualified);
                default:
                    return true;
            }
        }

        #endregion

        #region force into a world

        /// <summary>
        /// Uses the name of the first available location as the prompt's text argument; an empty
        /// list would throw here.
        /// </summary>
        public void ShowForceIntoLocationPrompt()
        {
            var validLocations = InventoryManager.Instance.GetAvailableLocations(false);

            ShowPromptCustomTextArgs("Tut_ForceIntoLocation", null, null, null, null, null, null, null, validLocations[0].Location.Name);
            
        }

        #endregion

        #region Stepping to Other Level / Server Behavior

        /// <summary>
        /// Shows an activity indicator, logs in if needed, then lets GameManager finish the
        /// tutorial; the indicator is hidden before onComplete. A failed login offers a retry that
        /// runs the whole method again.
        /// </summary>
        public void LoginAndReloadServerData(Action onComplete, int? debugStartLevel = null)
        {
            var callback = new Action(() =>
            {
                UIService.Instance.HideActivityIndicator();
                CoEx.SafeCall(onComplete);
            });
           
            UIService.Instance.ShowActivityIndicator("Returning to Map", true);
            if(!UserService.Instance.IsLoggedIn)
            {
                Action<TorneVik.Common.Error> loginCallback = error =>
                {
                    if (error == null)
                    {
                        PreShowPostLoginTask(callback);
                    }    
                    else
                    {
                        AlertService.Instance.AlertGenericNetworkError(error, () => LoginAndReloadServerData(onComplete));
                    }
                };

                UserService.Instance.Login(loginCallback);
            }
            else
            {
                PreShowPostLoginTask(callback);
            }
        }

        /// <summary>
        /// All post-login work is passed on to GameManager.FinishedTutorial.
        /// </summary>
        private static void PreShowPostLoginTask(Action onComplete)
        {
            GameManager.Instance.FinishedTutorial(onComplete);
        }
        #endregion

        #region Hint Box

        /// <summary>
        /// Picks one collectible at random from those the location can award and wraps it as a
        /// prize list with quantity 1.
        /// </summary>
        public List<Prize> GetRandomCollectibleFromLocation(LocationKey locationKey)
        {
            var collectibles = InventoryService.Instance.GetAllPossibleCollectibles(locationKey);
            var collectible = RandomUtil.PickOne(collectibles);
            return new List<Prize> { new Prize(commodityKey: collectible.Key, quantity: 1) };
        }

        #endregion
    }
}
