/*
 * Shows the gate screen when the player can't move on to the next location, either because a level
 * must be reached or because the current location's passport is missing. Init first decides which
 * of the two is needed. It then toggles the check and cross icons, the passport purchase buttons
 * and the labels. Last, it pushes the next location, the player level and the required level
 * through write-only properties whose setters read that decision to word the header. The owner
 * listens to ContinuePressed, which carries true from the continue button and false from the
 * hardware back button.
 */
using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Common.Models;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Models;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Client.Assets.Scripts.Components.Analytics;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;

namespace MeldeVex.Client.Assets.Scripts.Components.Alert
{
    public class PassportOrLevelRequiredView : View
    {
        /// <summary>
        /// Raised once per press; the owning controller subscribes only while the screen is
        /// visible.
        /// </summary>
        internal event EventHandler<ContinuePressedEventArgs> ContinuePressed; 
        
        #region Child Components

        [SerializeField]
        private UILabel _collectibleHeader = null;

        [SerializeField]
        private UILabel _collectibleCount = null;

        [SerializeField]
        private UILabel _locationHeader = null;

        [SerializeField]
        private UILabel _rewardsHeader = null;

        [SerializeField]
        private UILabel _playerLevel = null;

        [SerializeField]
        private Transform _playerFrameContainer = null;

        /// <summary>
        /// Exposed so the controller can parent a child player frame view under this transform.
        /// </summary>
        internal Transform PlayerFrameContainer { get { return _playerFrameContainer; } }

        [SerializeField]
        private UITexture _locationIcon = null;

        [SerializeField]
        private UITexture _locationPassport = null;

        [SerializeField]
        private UILabel _passportName = null;

        [SerializeField]
        private GameObject _passportRequiredButtonContainer = null;

        [SerializeField]
        private UILabel _defaultButtonLabel = null;
        
        [SerializeField]
        private UISprite _levelCheckmark = null;

        [SerializeField]
        private UISprite _levelX = null;

        [SerializeField]
        private UISprite _collectiblesCheckmark = null;

        [SerializeField]
        private UISprite _collectiblesX = null;

        [SerializeField]
        private UIButton _continueButton = null;

        [SerializeField]
        private AnimaticCollection _animations = null;

        #endregion
        
        #region Child Properties

        /// <summary>
        /// Only one of the two applies per showing, and Init sets it before any setter that reads
        /// it.
        /// </summary>
        private enum PlayerProgressNeeded
        {
            NeedLevel,
            NeedPassport
        }

        private PlayerProgressNeeded ProgressNeeded { get; set; }
        
        /// <summary>
        /// Write-only; assigning a location starts both texture loads and fills the location and
        /// passport names. The textures arrive through callbacks, so each one checks its target
        /// widget before assigning. The header is written here only in the passport case and in
        /// RequiredLevel only in the level case, so the two setters never overwrite each other,
        /// whatever their order.
        /// </summary>
        private LocationInfo NextLocationInfo
        {
            set
            {
                Location newLocation = value.LocationOrNull();

                Singleton<LocationAssetHelper>.Instance.GetLocationIcon(
                    newLocation,
                    delegate(Texture texture, LocationKey location)
                    {
                        if(_locationIcon != null)
                        {
                            _locationIcon.mainTexture = texture;
                        }
                    });

                Singleton<CollectionRewardsHelper>.Instance.GetLocationPassport(newLocation,
                    delegate(Texture texture, LocationKey location)
                    {
                        if (_locationPassport != null)
                        {
                            _locationPassport.mainTexture = texture;
                        }
                    });

                string locationName = Singleton<CollectionRewardsHelper>.Instance.GetPassportLocationName(newLocation);
                _locationHeader.text = locationName;
                // For a location named Rome this gives "Rome Passport".
                _passportName.text = string.Format("{0} Passport", locationName);

                // We overwrite the "Level X required OR show Passport" message if we need a passport instead
                if(ProgressNeeded == PlayerProgressNeeded.NeedPassport)
                {
                    _rewardsHeader.text = string.Format("You need the {0} Passport to get in.", locationName);
                }
            }
        }
        #endregion

        private int PlayerLevel
        {
            set
            {
                // A value of 12 shows "Level 12".
                _playerLevel.text = string.Format("Level {0}", value);
            }
        }

        /// <summary>
        /// Init feeds it the current location's LevelRangeEnd, so with an end of 20 the header
        /// reads "Complete Level 20 to get in."
        /// </summary>
        private int RequiredLevel
        {
            set
            {
                // Only change text if we dont need a passport
                if (ProgressNeeded == PlayerProgressNeeded.NeedLevel)
                {
                    _rewardsHeader.text = string.Format("Complete Level {0} to get in.", value);
                }
            }
        }

        /// <summary>
        /// Opting in to back-button handling lets OnBackButtonPressed answer with a false
        /// ContinuePressed.
        /// </summary>
        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return View.HardwareBackButtonSupport.Respond; }
        }

        /// <summary>
        /// Must run before the view is shown, because it registers the click handler and sets
        /// ProgressNeeded, which every later step reads. A player at the level cap without a
        /// passport always needs the passport. Otherwise, owning the current location's passport
        /// means only the level is missing, and not owning it means the passport is needed.
        /// </summary>
        internal void Init(bool onWorldTour, LocationInfo currentLocation, LocationInfo nextLocation,  int level, int newCollectiblesCount)
        {
            _continueButton.RegisterOnClickDelegateIfButtonNotNull(ContinuePressedHandler);

            if (Singleton<AchievementService>.Instance.AtLevelCapWithoutPassport())
            {
                ProgressNeeded = PlayerProgressNeeded.NeedPassport;
            }
            else
            {
                ProgressNeeded = HasPassport(currentLocation) ? PlayerProgressNeeded.NeedLevel : PlayerProgressNeeded.NeedPassport;
            }

            // Level case: a cross on the level row and a check on the collectibles row. The
            // passport case below is the mirror image, and it also shows the collectible count and
            // its header.
            bool needsLevel = ProgressNeeded == PlayerProgressNeeded.NeedLevel;
            _levelX.SafeSetActive(needsLevel);
            _collectiblesCheckmark.SafeSetActive(needsLevel);
            // This label is visible exactly when the passport buttons below are hidden, that is,
            // unless a passport is needed while on the world tour.
            _defaultButtonLabel.SafeSetActive(needsLevel || !onWorldTour);

            bool needsPassport = ProgressNeeded == PlayerProgressNeeded.NeedPassport;
            _levelCheckmark.SafeSetActive(needsPassport);
            _collectiblesX.SafeSetActive(needsPassport);
            _collectibleCount.SafeSetActive(needsPassport);
            _collectibleHeader.SafeSetActive(needsPassport);

            // No point in buying a passport if we are playing classic
            _passportRequiredButtonContainer.SafeSetActive(needsPassport && onWorldTour);

            SetCollectibleProgress(currentLocation, newCollectiblesCount);

            // ProgressNeeded is already set above, and these setters consult it to choose the
            // header text.
            NextLocationInfo = nextLocation;
            PlayerLevel = level;
            RequiredLevel = currentLocation.Location.LevelRangeEnd;
        }

        /// <summary>
        /// A passport counts as owned once the location's collection has been completed at least
        /// once; zero completions means it still has to be earned.
        /// </summary>
        private bool HasPassport(LocationInfo location)
        {
            int numCompletions = Singleton<CollectionRewardsHelper>.Instance.GetNumberCompletions(location.Location.Key);

            return numCompletions > 0;
        }

        /// <summary>
        /// The count label shows the location's own collection progress text.
        /// </summary>
        private void SetCollectibleProgress(LocationInfo currentLocationInfo, int newCollectibles)
        {
            _collectibleCount.text = currentLocationInfo.GetCollectionProgressText();
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _animations; }
        }

        private void ContinuePressedHandler()
        {
            ContinuePressed.InvokeIfNotNull(this, new ContinuePressedEventArgs(true));
        }

        public override void OnBackButtonPressed()
        {
            ContinuePressed.InvokeIfNotNull(this, new ContinuePressedEventArgs(false));
        }
    }
}
