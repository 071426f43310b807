/*
 * Builds and runs the world tour menu's buttons panel. Init fills a table that maps each button
 * type to a factory, a view name and a panel position. It then creates one button controller per
 * listed type, in the given order, wires its pressed and layout events, adds it as a child and
 * puts its GameObject into the matching grid. A press goes to the feature when it is unlocked and
 * otherwise shows a locked-feature tooltip. Layout changes from any button are batched into one
 * grid reposition at the end of the frame. Created buttons are kept by type for tutorial targets
 * and transform lookups until the view disappears.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using static MeldeVex.Client.Assets.Scripts.Constants.MenuUISettings;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities.Tooltip;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel
{
    public class WorldTourMenuPanelViewController : ViewController
    {
        /// <summary>
        /// Describes how to build one button: a factory that takes the view name, the grid it
        /// joins, and a view name that falls back to the generic button view when a type has no
        /// view of its own.
        /// </summary>
        private class FeatureConfig
        {
            public FeatureConfig( Func<string, WorldTourMenuPanelButtonViewController> instantiateViewController, 
                                 WorldTourMenuUI.ButtonsPanel.Position position = WorldTourMenuUI.ButtonsPanel.Position.Bottom,
                                 string viewName = "WorldTourMenuPanelButtonView" )
            {
                InstantiateViewController = instantiateViewController;
                ViewName = viewName;
                PanelPosition = position;
            }
            public Func<string, WorldTourMenuPanelButtonViewController> InstantiateViewController { get; private set; }
            public string ViewName { get; private set; }
            public WorldTourMenuUI.ButtonsPanel.Position PanelPosition { get; private set; }
        }
        /// <summary>
        /// Built in Init and null before it, so GetFeatureConfig and AddButton depend on Init
        /// having run.
        /// </summary>
        private Dictionary<WorldTourMenuPanelButtonType, FeatureConfig> FeatureConfigs { get; set; }
        /// <summary>
        /// One controller per type; the dictionary is created in ViewDidLoad, which must come
        /// before Init because AddButton writes into it.
        /// </summary>
        private Dictionary<WorldTourMenuPanelButtonType, WorldTourMenuPanelButtonViewController> ButtonVCs { get; set; }

        #region ViewController implementation

        protected override void ViewDidLoad()
        {
            ButtonVCs = new Dictionary<WorldTourMenuPanelButtonType, WorldTourMenuPanelButtonViewController>();
        }
        protected override void ViewWillDisappear()
        {
            // Unhooks the pressed handlers and forgets every button; after this, the lookup
            // methods return null until buttons are added again.
            foreach (var item in ButtonVCs)
            {
                item.Value.ButtonPressed -= ButtonPressedHandler;
            }

            ButtonVCs.Clear();
        }

        protected override void ViewWillBecomeInvisible()
        {
            // Hides any tooltip so it does not stay on screen for a panel that is no longer
            // visible.
            HideTooltip();
        }
        #endregion

        /// <summary>
        /// Buttons are put into their grids in the order of buttonsOrderConfig. If a type is listed
        /// twice, the second button is created and placed, then Dictionary.Add in AddButton throws
        /// ArgumentException.
        /// </summary>
        public void Init(Transform parent, IEnumerable<WorldTourMenuPanelButtonType> buttonsOrderConfig)
        {
            // init our feature configs map
            InitFeatureConfigs();

            var view = GetView<WorldTourMenuPanelView>();
            view.Init(parent);

            foreach(var buttonType in buttonsOrderConfig)
            {
                AddButton(buttonType);
            }
        }

        private void InitFeatureConfigs()
        {
            // Types missing from this table produce no button. Several types share the generic
            // view; for example, PuzzleMaker uses WorldTourMenuPanelSocialButtonViewController
            // with the default view at the bottom.
            FeatureConfigs = new Dictionary< WorldTourMenuPanelButtonType, FeatureConfig>
            {
                { 
                    WorldTourMenuPanelButtonType.Store, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelStoreButtonViewController>, 
                        position: WorldTourMenuUI.ButtonsPanel.Position.Bottom, viewName: "WorldTourMenuPanelStoreButtonView" ) 
                },
                { 
                    WorldTourMenuPanelButtonType.PlayerProfile, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelPlayerProfileButtonViewController>,
                        position: WorldTourMenuUI.ButtonsPanel.Position.Bottom )
                }, 
                { 
                    WorldTourMenuPanelButtonType.Achievements, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelAchievementsButtonViewController>,
                        position: WorldTourMenuUI.ButtonsPanel.Position.RightSide, viewName: "WorldTourMenuPanelAchievementsButtonView") 
                }, 
                { 
                    WorldTourMenuPanelButtonType.IncentAds, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelIncentAdsButtonViewController>,
                        position: WorldTourMenuUI.ButtonsPanel.Position.RightSide, viewName: "WorldTourMenuPanelIncentAdsButtonView") 
                }, 
                { 
                    WorldTourMenuPanelButtonType.PuzzleMaker, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelSocialButtonViewController>,
                        position: WorldTourMenuUI.ButtonsPanel.Position.Bottom )
                }, 
                { 
                    WorldTourMenuPanelButtonType.HeadToHead, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelHeadToHeadButtonViewController>,
                        position: WorldTourMenuUI.ButtonsPanel.Position.Bottom )
                }, 
                { 
                    WorldTourMenuPanelButtonType.FastPlay, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelFastPlayButtonViewController>,
                        position: WorldTourMenuUI.ButtonsPanel.Position.Bottom )
                }, 
                { 
                    WorldTourMenuPanelButtonType.EventLobby, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelEventLobbyButtonViewController>,
                        position: WorldTourMenuUI.ButtonsPanel.Position.Bottom )
                }, 
                { 
                    WorldTourMenuPanelButtonType.Crafting, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelCraftingButtonViewController>,
                        position: WorldTourMenuUI.ButtonsPanel.Position.Bottom )
                }, 
                { 
                    WorldTourMenuPanelButtonType.Settings, new FeatureConfig( 
                        InstantiateButtonViewController<WorldTourMenuPanelSettingsButtonViewController>,
                        position: WorldTourMenuUI.ButtonsPanel.Position.LeftSide, viewName: "WorldTourMenuPanelSettingsButtonView") 
                },
                {
                    WorldTourMenuPanelButtonType.SpecialDestination, new FeatureConfig(
                        InstantiateButtonViewController<WorldTourMenuPanelSpecialDestinationButtonViewController>,
                        position:WorldTourMenuUI.ButtonsPanel.Position.LeftSide, viewName: "WorldTourMenuPanelSpecialDestinationButtonView")
                }
            };
        }

        /// <summary>
        /// Used as a method group for each config's factory delegate; the view name is passed on to
        /// the instantiation.
        /// </summary>
        private WorldTourMenuPanelButtonViewController InstantiateButtonViewController<T>( string viewName ) where T : WorldTourMenuPanelButtonViewController
        {
            return ViewControllerExtensions.InstantiateUiViewController<T>( viewName ) as WorldTourMenuPanelButtonViewController;
        }

        // will add button, not set it up
        private void AddButton( WorldTourMenuPanelButtonType buttonType )
        {
            var config = GetFeatureConfig(buttonType);
            if ( config != null)
            {
                var view = GetView<WorldTourMenuPanelView>();

                // The button is given its type and its handlers before it joins the child list and
                // the grid.
                var buttonVC = config.InstantiateViewController(config.ViewName);
                buttonVC.Init(buttonType);
                buttonVC.ButtonPressed += ButtonPressedHandler;
                buttonVC.LayoutUpdated += ButtonLayoutUpdatedHandler;
                AddChild(buttonVC);

                view.AddToPanel( buttonVC.gameObject, config.PanelPosition );

                // Recorded last, so lookups see a button only once it is fully wired.
                ButtonVCs.Add(buttonType, buttonVC);
            }
        }

        private FeatureConfig GetFeatureConfig(WorldTourMenuPanelButtonType buttonType)
        {
            FeatureConfig config;
            return FeatureConfigs.TryGetValue(buttonType, out config) ? config : null;
        }

        // set the tooltip for a button and show it
        private void ShowTooltipForButton(WorldTourMenuPanelButtonViewController buttonVC)
        {
            // The config is non-null for any button made by AddButton, since only configured types
            // are created; its position is passed on to the tooltip helper.
            var config = GetFeatureConfig(buttonVC.ButtonType);

            // show the notification tooltip above the button that was clicked
            Singleton<TooltipHelper>.Instance.ShowTooltip( buttonVC.FeatureName, buttonVC.LockedFeatureDescription, buttonVC.ButtonTransform, true, config.PanelPosition );
        }

        public void HideTooltip(bool animated = true)
        {
            Singleton<TooltipHelper>.Instance.HideTooltip(animated);
        }

        #region Public Methods
        public Transform GetTutorialTarget( TutorialPrompt tutorialPrompt )
        {
            // Nullable so that unsupported prompts fall through to the null return.
            WorldTourMenuPanelButtonType? target = null;

            // Only these two prompts have targets. Every other prompt logs an error and returns
            // null, as does a supported prompt whose button was never added.
            switch (tutorialPrompt)
            {
                case TutorialPrompt.OpenedSocialChallenges:
                    target = WorldTourMenuPanelButtonType.HeadToHead;
                    break;
                case TutorialPrompt.OpenedEventLobby:
                    target = WorldTourMenuPanelButtonType.EventLobby;
                    break;
                default:
                    WoFDebug.LogError(string.Format("We don't support this type: {0}, something wrong?", tutorialPrompt));
                    break;
            }

            WorldTourMenuPanelButtonViewController buttonVC;
            if (target != null && ButtonVCs.TryGetValue(target.Value, out buttonVC))
            {
                return buttonVC.ButtonTransform;
            }
            return null;
        }

        public Transform GetButtonTransform( WorldTourMenuPanelButtonType buttonType )
        {
            // Null for any type that has no button on this panel.
            if ( ButtonVCs.ContainsKey( buttonType ) )
            {
                return ButtonVCs[buttonType].ButtonTransform;
            }
            return null;
        }
        #endregion

        #region Event handler
        private void ButtonPressedHandler(object sender, EventArgs args)
        {
            // A sender that is not a button controller is ignored.
            var buttonVC = sender as WorldTourMenuPanelButtonViewController;
            if (buttonVC != null)
            {
                // only feature unlocked can go to the feature
                if ( buttonVC.IsFeatureUnlocked ) 
                {
                    // The tooltip is hidden at once, without animation, before going to the
                    // feature.
                    HideTooltip( false );
                    buttonVC.GoToFeature();
                }
                else
                {
                    // Locked features show their name and locked description in a tooltip at the
                    // pressed button.
                    ShowTooltipForButton( buttonVC );
                }
            }
        }
        /// <summary>
        /// True while an end-of-frame reposition is pending.
        /// </summary>
        private bool RepositionRequested { get; set; }
        private void ButtonLayoutUpdatedHandler(object sender, EventArgs eventArgs)
        {
            // Batches layout changes. If three buttons toggle in the same frame, they raise three
            // events, but only the first schedules a deferred call, so the grids reposition once.
            if (!RepositionRequested)
            {
                RepositionRequested = true;
                GameManager.Instance.DeferToEndOfFrame(() =>
                {
                    // Cleared before repositioning, so any layout event from here on schedules a
                    // new pass.
                    RepositionRequested = false;
                    var view = GetView<WorldTourMenuPanelView>();
                    // The view may be destroyed between the request and the end of the frame.
                    if (!view.IsInvalidOrDestroyed())
                    {
                        view.RepositionGrids();
                    }
                });
            }
        }
        #endregion
    }
}
