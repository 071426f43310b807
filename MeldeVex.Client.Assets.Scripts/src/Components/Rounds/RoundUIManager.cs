/*
 * Owns the set of round HUD view controllers and shows or hides them as a group. A caller first
 * creates the views it needs with PrepareForVisibilityStates, which builds each controller marked
 * true, hidden and registered with ViewManager. ApplyVisibilityState then sets each view from a
 * VisibilityState, where true shows a view, false hides it and null leaves it as it is. An
 * optional delegate may replace the requested state before it is applied, and an optional callback
 * waits on the bot-turn and pause view transitions. Cleanup hides, unregisters and forgets every
 * created controller, so the set can be prepared again.
 */
#region

using System;
using MeldeVex.Client.Assets.Scripts.Components.ActionPrompt;
using MeldeVex.Client.Assets.Scripts.Components.Bots;
using MeldeVex.Client.Assets.Scripts.Components.BonusLettersDisplay;
using MeldeVex.Client.Assets.Scripts.Components.CategoryBoost;
using MeldeVex.Client.Assets.Scripts.Components.Clue;
using MeldeVex.Client.Assets.Scripts.Components.Giveup;
using MeldeVex.Client.Assets.Scripts.Components.PlayerUI;
using MeldeVex.Client.Assets.Scripts.Components.QuickSolveBonus;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

#endregion

namespace MeldeVex.Client.Assets.Scripts.Components.Rounds
{
    public class RoundUIManager
    {
        /// <summary>
        /// Holds one nullable flag per HUD view: true to show, false to hide, null to leave the
        /// view untouched. Fields left out of an initializer keep the defaults here, so the first
        /// four start shown and the last four start hidden.
        /// </summary>
        public class VisibilityState
        {
            public bool? ActionPromptVC = true;
            public bool? ClueVC = true;
            public bool? PauseGameVC = true;
            public bool? RoundPlayersUiVC = true;
            public bool? BotTurnVC = false;
            public bool? BonusLettersDisplayVC = false;
            public bool? QuickSolveBonusVC = false;
            public bool? CategoryBoostVC = false;
            
            public VisibilityState()
            {
            }

            /// <summary>
            /// Copies all eight flags, so the new state can be changed without touching the source
            /// state.
            /// </summary>
            public VisibilityState(VisibilityState state)
            {
                ActionPromptVC = state.ActionPromptVC;
                ClueVC = state.ClueVC;
                PauseGameVC = state.PauseGameVC;
                RoundPlayersUiVC = state.RoundPlayersUiVC;
                BotTurnVC = state.BotTurnVC;
                BonusLettersDisplayVC = state.BonusLettersDisplayVC;
                QuickSolveBonusVC = state.QuickSolveBonusVC;
                CategoryBoostVC = state.CategoryBoostVC;
            }

            /// <summary>
            /// Shows the six views it sets; QuickSolveBonusVC and CategoryBoostVC are not set, so
            /// they keep their default of false and are hidden.
            /// </summary>
            public static VisibilityState All()
            {
                return new VisibilityState {
                    ActionPromptVC = true,
                    ClueVC = true,
                    PauseGameVC = true,
                    RoundPlayersUiVC = true,
                    BotTurnVC = true,
                    BonusLettersDisplayVC = true
                };
            }

            /// <summary>
            /// Sets six views false; QuickSolveBonusVC and CategoryBoostVC are already false by
            /// default, so every view is hidden.
            /// </summary>
            public static VisibilityState None()
            {
                return new VisibilityState {
                    ActionPromptVC = false,
                    ClueVC = false,
                    PauseGameVC = false,
                    RoundPlayersUiVC = false,
                    BotTurnVC = false,
                    BonusLettersDisplayVC = false
                };
            }

            /// <summary>
            /// Yields the same flag values as None.
            /// </summary>
            public static VisibilityState NoUI()
            {
                return new VisibilityState {
                    ActionPromptVC = false,
                    ClueVC = false,
                    PauseGameVC = false,
                    RoundPlayersUiVC = false,
                    BotTurnVC = false,
                    BonusLettersDisplayVC = false
                };
            }

            /// <summary>
            /// BonusLettersDisplayVC, QuickSolveBonusVC and CategoryBoostVC keep their default of
            /// false, so applying this state hides them if they exist.
            /// </summary>
            public static VisibilityState SelectMenu()
            {
                return new VisibilityState {
                    ActionPromptVC = true,
                    ClueVC = true,
                    PauseGameVC = true,
                    RoundPlayersUiVC = true,
                    BotTurnVC = false
                };
            }

            /// <summary>
            /// Example: applying this state shows ClueVC, RoundPlayersUiVC and BotTurnVC, hides
            /// ActionPromptVC and PauseGameVC, and hides the three unset views that default to
            /// false.
            /// </summary>
            public static VisibilityState BotTurn()
            {
                return new VisibilityState {
                    ActionPromptVC = false,
                    ClueVC = true,
                    PauseGameVC = false,
                    RoundPlayersUiVC = true,
                    BotTurnVC = true
                };
            }

            /// <summary>
            /// Only the player panel stays visible; the two unset flags default to false as well.
            /// </summary>
            public static VisibilityState Solved()
            {
                return new VisibilityState {
                    ActionPromptVC = false,
                    ClueVC = false,
                    PauseGameVC = false,
                    RoundPlayersUiVC = true,
                    BotTurnVC = false,
                    BonusLettersDisplayVC =false
                };
            }
        }

        private ActionPromptViewController _actionPromptVC;
        private ClueViewController _clueVC;
        private PauseGameViewController _pauseGameVC;
        private RoundPlayersUIViewController _roundPlayersUIVC;
        private BotTurnViewController _botTurnVC;
        private BonusLettersDisplayViewController _bonusLettersDisplayVC;
        private QuickSolveBonusViewController _quicksolveBonusVC;
        private CategoryBoostViewController _categoryBoostVC;

        /// <summary>
        /// When set, it receives each requested state in ApplyVisibilityState and returns the state
        /// that is actually applied. It must return a non-null state, because the result's fields
        /// are read right after.
        /// </summary>
        public Func<VisibilityState, VisibilityState> OverrideVisibilityDelegate;

        public RoundUIManager()
        {

        }

        public ActionPromptViewController ActionPromptVC
        {
            get { return _actionPromptVC; }
        }

        public ClueViewController ClueVC
        {
            get { return _clueVC; }
        }

        public PauseGameViewController PauseGameVC
        {
            get { return _pauseGameVC; }
        }

        public RoundPlayersUIViewController RoundPlayersUiVC
        {
            get { return _roundPlayersUIVC; }
        }

        public BotTurnViewController BotTurnVC
        {
            get { return _botTurnVC; }
        }

        public BonusLettersDisplayViewController BonusLettersDisplayVC
        {
            get { return _bonusLettersDisplayVC; }
        }

        public QuickSolveBonusViewController QuickSolveBonusVC
        {
            get { return _quicksolveBonusVC; }
        }

        public CategoryBoostViewController CategoryBoostVC
        {
            get { return _categoryBoostVC; }
        }
        
        /// <summary>
        /// Applies one flag to one view. A null flag skips the view. A false flag for a view that
        /// was never created is ignored, so hiding needs no preparation, while a true flag for a
        /// missing view raises the assert. When a collector is given, the view's transition
        /// callback is taken from it.
        /// </summary>
        private void ApplyVisibilityHelper<T>(T viewController, bool? visibility,
            CallbackCollector callbackCollector = null) where T : ViewController
        {
            const bool visible = true;
            if (visibility == null)
                return;

            if (visibility == false && visibility != null && viewController == null)
                return;

            if (viewController == null)
                WoFDebug.Assert(viewController != null, typeof (T).Name + " is not ready for visibility. PrepareForVisibilityStates probably wasn't called");
            
            // A callback is taken only when a collector exists; views applied without one get a
            // null callback.
            Action callback = callbackCollector == null ? null : callbackCollector.AddCallback();
            viewController.SetViewIsVisible(visibility == visible && visibility != null, true, callback);
        }

        /// <summary>
        /// Creates one controller hidden, registers it with ViewManager and stores it in the given
        /// field through ref. The assert fires if the field is already filled, which happens when
        /// the same flag is prepared twice without Cleanup in between. worldCameraChild selects the
        /// 3D instantiation path instead of the UI one.
        /// </summary>
        private void ViewControllerFactory<T>(ref T storage, bool worldCameraChild = false) where T : ViewController
        {
            WoFDebug.Assert(storage == null, storage + " already exists. PrepareForVisibilityStates probably called twice");

            var viewController = (T) null;

            if (worldCameraChild)
            {
                viewController = ViewControllerExtensions.Instantiate3DViewController<T>(defaultViewVisibility: false);
            }
            else
            {
                viewController = ViewControllerExtensions.InstantiateUiViewController<T>(defaultViewVisibility: false);
            }
            
            Singleton<ViewManager>.Instance.AddViewController(viewController);
            storage = viewController;
        }

        /// <summary>
        /// Null fields are skipped, so Cleanup can run when only some views were prepared, or run
        /// twice in a row.
        /// </summary>
        private void ViewControllerCleanup<T>(ref T storage) where T : ViewController
        {
            if (storage == null)
                return;

            storage.SetViewIsVisible(false);
            Singleton<ViewManager>.Instance.RemoveViewController(storage);
            storage = null;
        }

        /// <summary>
        /// Only flags equal to true create a controller; false and null leave the field as it is.
        /// Example: preparing with SelectMenu() creates the action prompt, clue, pause and player
        /// views, but not the bot-turn view.
        /// </summary>
        public void PrepareForVisibilityStates(VisibilityState visibilityState)
        {
            if (visibilityState.ActionPromptVC == true)
                ViewControllerFactory(ref _actionPromptVC);

            if (visibilityState.ClueVC == true)
                ViewControllerFactory(ref _clueVC);

            if (visibilityState.PauseGameVC == true)
                ViewControllerFactory(ref _pauseGameVC);

            if (visibilityState.RoundPlayersUiVC == true)
                ViewControllerFactory(ref _roundPlayersUIVC);

            if (visibilityState.BotTurnVC == true)
                ViewControllerFactory(ref _botTurnVC);

            if (visibilityState.BonusLettersDisplayVC == true)
                ViewControllerFactory(ref _bonusLettersDisplayVC);
            
            if(visibilityState.QuickSolveBonusVC == true)
                ViewControllerFactory(ref _quicksolveBonusVC, true);
            
            if(visibilityState.CategoryBoostVC == true)
                ViewControllerFactory(ref _categoryBoostVC);
        }

        public void Cleanup()
        {
            ViewControllerCleanup(ref _actionPromptVC);
            ViewControllerCleanup(ref _clueVC);
            ViewControllerCleanup(ref _pauseGameVC);
            ViewControllerCleanup(ref _roundPlayersUIVC);
            ViewControllerCleanup(ref _botTurnVC);
            ViewControllerCleanup(ref _bonusLettersDisplayVC);
            ViewControllerCleanup(ref _quicksolveBonusVC);
            ViewControllerCleanup(ref _categoryBoostVC);
        }

        /// <summary>
        /// Applies visibility state and transitions on all/any appropriate UI elements
        /// </summary>
        /// <param name="visibilityState"></param>
        /// <param name="onComplete">Optional callback which gets run after visibility state is complete</param>
        public void ApplyVisibilityState(VisibilityState visibilityState, Action onComplete = null)
        {
            if (OverrideVisibilityDelegate != null)
            {
                visibilityState = OverrideVisibilityDelegate(visibilityState);
            }

            // A collector is built only when onComplete is given; otherwise the transitions run
            // with no completion tracking.
            CallbackCollector callbackCollector = (onComplete == null ? null : new CallbackCollector());
            ApplyVisibilityHelper(ActionPromptVC, visibilityState.ActionPromptVC);
            ApplyVisibilityHelper(ClueVC, visibilityState.ClueVC);
            ApplyVisibilityHelper(RoundPlayersUiVC, visibilityState.RoundPlayersUiVC);
            // Only the bot-turn and pause views feed the collector, so onComplete tracks those two
            // transitions and no others.
            ApplyVisibilityHelper(BotTurnVC, visibilityState.BotTurnVC, callbackCollector);
            ApplyVisibilityHelper(BonusLettersDisplayVC, visibilityState.BonusLettersDisplayVC);
            ApplyVisibilityHelper(QuickSolveBonusVC, visibilityState.QuickSolveBonusVC);
            ApplyVisibilityHelper(CategoryBoostVC, visibilityState.CategoryBoostVC);
            // During the tutorial pre-show the pause view is not touched at all, and so it adds
            // nothing to the collector.
            if(!Singleton<TutorialService>.Instance.InPreShow)
                ApplyVisibilityHelper(PauseGameVC, visibilityState.PauseGameVC, callbackCollector);

            if (callbackCollector != null)
            {
                // SetReady runs after every view has been applied, so all callbacks are taken
                // before onComplete is handed over.
                callbackCollector.SetReady(onComplete);
            }
        }

        /// <summary>
        /// Forwards to ApplyVisibilityState unchanged; null flags there already leave their views
        /// as they are.
        /// </summary>
        public void ApplyDeltaVisibilityState(VisibilityState visibilityState, Action onComplete = null)
        {
            ApplyVisibilityState(visibilityState, onComplete);
        }
    }
}
