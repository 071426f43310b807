/*
 * Drives the world tour menu's bottom bar. It wires four buttons to internal events and shows the
 * current location's name and either its energy cost or its unlock level. It also cross-fades
 * between an unlocked container and a locked container. Callers push state in through write-only
 * properties and SetLocationInfo, while the view itself keeps only a fade position, its target,
 * and two flags for the collectibles badge and banner. LocationPlayable only moves the fade
 * target, and Update eases the current position toward it each frame, so the cross-fade plays over
 * time instead of jumping. Both flags feed one method that picks which of two attention animations
 * runs.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NavigationFooter
{
    using System;
    using Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
    using Assets.Scripts.Components.WorldTourMenu.Locations;
    using Assets.Scripts.Configuration;
    using Assets.Scripts.Effects;
    using Assets.Scripts.Extensions.NGUIExtensions;
    using Assets.Scripts.Extensions.CymetecExtensions;
    using Assets.Scripts.Effects;
    using Assets.Scripts.Extensions;
    using Assets.Scripts.Managers;
    using Assets.Scripts.Utilities.Fader;
    using Assets.Scripts.ViewManagement;
    using UnityEngine;
    using TorneVik.Client.Services;
    using TorneVik.Common;

    public class NavigationFooterView : View
    {
        /// <summary>
        /// The {0} slot receives the level passed to UnlockAfterLevel, and the \n puts the message
        /// on two lines.
        /// </summary>
        private const string UnlockMessageFormat = "UNLOCK AFTER\nLEVEL {0}";

        [SerializeField]
        private UIButton _playButton;

        [SerializeField]
        private UILabel _playButtonPriceLabel;

        [SerializeField]
        private UIButton _collectiblesButton;

        [SerializeField]
        private UIButton _requestGiftButton;

        [SerializeField]
        private UIButton _spinButton;

        [SerializeField]
        private UILabel _collectiblesLabel;

        [SerializeField]
        private UILabel _storedBoxesBadge;

        [SerializeField]
        private GameObject _collectiblesBannerRoot;

        [SerializeField]
        private UILabel _collectiblesBannerLabel;

        [SerializeField]
        private SingleAnimation _collectiblesBadgedAnimation;

        [SerializeField]
        private SingleAnimation _collectiblesBanneredAnimation;

        [SerializeField]
        private UIAnimation _uiAnimation;

        [SerializeField]
        private UILabel _lockedLabel;

        [SerializeField]
        private UIWidget _locationNameContainer;

        [SerializeField]
        private UILabel _locationNameLabel;

        [SerializeField]
        [Header("Container Fading")]
        private AnimationCurve _containerFadeCurve;

        [SerializeField]
        private UIWidget _unlockedContainer;

        [SerializeField]
        private UIWidget _lockedContainer;

        [SerializeField]
        private FaderBase _locationNameFader;

        [SerializeField]
        private CollectionTiersCell _collectionTiersCellPrefab;

        [SerializeField]
        private Transform _collectionTiersCellContainer;

        /// <summary>
        /// Rate in fade units per second. Update advances by deltaTime times this, so at 4 a full
        /// 0-to-1 fade takes about a quarter second.
        /// </summary>
        [SerializeField]
        private float _fadeSpeed = 4f;
         
        /// <summary>
        /// 0 gives the fully unlocked look and 1 the fully locked look. It is written through
        /// LockedFadePosition so both container alphas stay in step with it.
        /// </summary>
        private float _lockedFadePosition;
        private bool _collectibleBadgeActive;
        private bool _collectibleBannerActive;
 
        internal event EventHandler NavigationFooterButtonPressed;
        internal event EventHandler PlayButtonPressed;
        internal event EventHandler CollectiblesButtonPressed;
        internal event EventHandler SpinButtonPressed;
        internal event EventHandler RequestGiftButtonPressed;


        /// <summary>
        /// The setter drives both alphas from one curve with mirrored inputs. At 0 the unlocked
        /// container gets curve(1) and the locked one curve(0); at 0.25 they get curve(0.75) and
        /// curve(0.25).
        /// </summary>
        private float LockedFadePosition
        {
            get
            {
                return _lockedFadePosition;
            }
            set
            {
                _lockedFadePosition = value;
                _unlockedContainer.alpha = _containerFadeCurve.Evaluate(1f - _lockedFadePosition);
                _lockedContainer.alpha = _containerFadeCurve.Evaluate(_lockedFadePosition);
            }
        }

        /// <summary>
        /// Destination that Update eases LockedFadePosition toward. LocationPlayable sets it to
        /// either 0 or 1.
        /// </summary>
        private float TargetLockedFadePosition { get; set; }

        private CollectionTiersCell CollectionTiersCell { get; set; }

        internal int UnlockAfterLevel
        {
            set
            {
                _lockedLabel.text = string.Format(UnlockMessageFormat, value);
            }
        }

        /// <summary>
        /// Text is written only for positive counts. On zero or a negative count the badge is only
        /// hidden, and its previous text is left in the label.
        /// </summary>
        internal int StoredBoxesCountBadge
        {
            set
            {
                CollectibleBadgeActive = value > 0;
                if (value > 0)
                {
                    _storedBoxesBadge.SafeSetText(value.ToString());
                }
            }
        }

        private bool LockedInfoVisible
        {
            set
            {
                _lockedContainer.gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Changes no alpha itself. False sets the target to 1, and Update then fades the locked
        /// container in over the following frames.
        /// </summary>
        private bool LocationPlayable
        {
            set
            {
                _playButton.isEnabled = value;
                _spinButton.isEnabled = value;
                _collectiblesButton.isEnabled = value;
                TargetLockedFadePosition = value ? 0f : 1f;
            }
        }

        internal bool IsGiftRequestEnabled
        {
            set
            {
                _requestGiftButton.SafeSetActive(value);
            }
        }

        /// <summary>
        /// Jumps the fader straight to the given position rather than animating to it.
        /// </summary>
        internal float LocationFadePosition
        {
            set
            {
                _locationNameFader.ForceT(value);
            }
        }

        internal string CollectiblesOwnedText
        {
            set
            {
                _collectiblesLabel.text = value;
            }
        }

        /// <summary>
        /// Null or empty text clears the banner flag, which hides the banner root and switches the
        /// animation choice back to the badge case.
        /// </summary>
        internal string CollectiblesBannerText
        {
            set
            {
                CollectibleBannerActive = !string.IsNullOrEmpty(value);
                _collectiblesBannerLabel.SafeSetTextOrDeactivate(value);
            }
        }

        /// <summary>
        /// Each write re-runs the animation choice, so toggling the badge takes effect at once.
        /// </summary>
        private bool CollectibleBadgeActive
        {
            get
            {
                return _collectibleBadgeActive;
            }
            set
            {
                _collectibleBadgeActive = value;
                _storedBoxesBadge.SafeSetActive(value);

                UpdateCollectibleBadgeAndBannerAnimations();
            }
        }

        /// <summary>
        /// Each write re-runs the animation choice. The banner outranks the badge there.
        /// </summary>
        private bool CollectibleBannerActive
        {
            get
            {
                return _collectibleBannerActive;
            }
            set
            {
                _collectibleBannerActive = value;
                _collectiblesBannerRoot.SafeSetActive(value);

                UpdateCollectibleBadgeAndBannerAnimations();
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        /// <summary>
        /// Uses the same depth value, 200, that CreateCollectionTiersCell adds to the tiers cell.
        /// </summary>
        protected override void OnAwake()
        {
            BaseDepth = 200;
            _playButton.RegisterOnClickDelegate(OnPlayButtonPressed);
            _collectiblesButton.RegisterOnClickDelegate(OnCollectiblesButtonPressed);
            _requestGiftButton.RegisterOnClickDelegate(OnRequestGiftButtonPressed);
            _spinButton.RegisterOnClickDelegate(OnSpinButtonPressed);

            // Assigning the field's own value runs the setter. That makes the container alphas
            // match the starting position before the first Update, instead of keeping whatever
            // alphas the scene had.
            LockedFadePosition = LockedFadePosition; //needed to set alphas accordingly.
            // Both containers are switched on here. LockedInfoVisible can later deactivate the
            // locked one per location.
            _lockedContainer.gameObject.SetActive(true);
            _unlockedContainer.gameObject.SetActive(true);

            // The tiers cell must exist before UpdateCollectionTiers is called, since that method
            // uses it unchecked.
            CreateCollectionTiersCell();
        }

        /// <summary>
        /// Reapplies the animation choice from the current flags each time the object is enabled.
        /// </summary>
        private void OnEnable()
        {
            UpdateCollectibleBadgeAndBannerAnimations();
        }

        /// <summary>
        /// MoveTowards never overshoots. Going from 0 toward 1 with deltaTime 0.02 and speed 4
        /// steps 0.08 per frame and lands on 1 after about 13 frames, after which Approximately
        /// stops further writes.
        /// </summary>
        new public void Update()
        {
            if (!Mathf.Approximately(LockedFadePosition, TargetLockedFadePosition))
            {
                LockedFadePosition = Mathf.MoveTowards(LockedFadePosition, TargetLockedFadePosition, Time.deltaTime * _fadeSpeed);
            }
        }

        public void SetLocationInfo(LocationInfo locationInfo, bool locationPlayable, bool allowOpenPlay)
        {
            // This runs first because it re-enables the collectibles button. The allowOpenPlay
            // check below must come after it to be able to switch that button off again.
            LocationPlayable = locationPlayable;
            _locationNameLabel.text = locationInfo.Location.Name;

            if (locationPlayable)
            {
                _playButtonPriceLabel.text = locationInfo.Location.EnergyCost.ToString();
            }
            else
            {
                // Shows one below the start level: LevelRangeStart 10 displays "UNLOCK AFTER LEVEL
                // 9".
                UnlockAfterLevel = locationInfo.Location.LevelRangeStart - 1;
            }

            // Tutorial locations never show the locked info, even when not playable.
            LockedInfoVisible = !locationPlayable && !locationInfo.Location.IsTutorial();

            // disable any controls user is not allowed to work with yet
            if (!allowOpenPlay)
            {
                // Overrides the enable that LocationPlayable just applied when the location is
                // playable.
                _collectiblesButton.isEnabled = false;
            }

            // Spin button and location name are shown only once open play is allowed.
            _spinButton.SafeSetActive(allowOpenPlay);
            _locationNameContainer.SafeSetActive(allowOpenPlay);
        }

        private void CreateCollectionTiersCell()
        {
            // Created once from OnAwake under the given container. Later tier updates reuse this
            // instance.
            CollectionTiersCell = _collectionTiersCellPrefab.InstantiateWithParent(_collectionTiersCellContainer);
            // Same 200 offset as BaseDepth in OnAwake.
            CollectionTiersCell.AddWidgetDepth(200);
        }

        internal void UpdateCollectionTiers(int currentTier, int completions)
        {
            CollectionTiersCell.UpdateTiers(currentTier, completions);
        }

        public override ISkippableIntroOutro IntroOutroAnimation
        {
            get { return _uiAnimation; }
        }

        /// <summary>
        /// Play, collectibles and spin each raise the shared NavigationFooterButtonPressed first,
        /// then their own event.
        /// </summary>
        private void OnPlayButtonPressed()
        {
            NavigationFooterButtonPressed.InvokeIfNotNull(this);
            PlayButtonPressed.InvokeIfNotNull(this);
        }

        private void OnCollectiblesButtonPressed()
        {
            NavigationFooterButtonPressed.InvokeIfNotNull(this);
            CollectiblesButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// Unlike the other three buttons, the gift request does not raise the shared footer event.
        /// </summary>
        private void OnRequestGiftButtonPressed()
        {
            RequestGiftButtonPressed.InvokeIfNotNull(this);
        }

        private void OnSpinButtonPressed()
        {
            NavigationFooterButtonPressed.InvokeIfNotNull(this);
            SpinButtonPressed.InvokeIfNotNull(this);
        }

        /// <summary>
        /// The banner takes priority. When it is active the badge animation is stopped and the
        /// banner animation plays. Otherwise the banner animation stops and the badge animation
        /// plays only if the badge is active. For example, badge on and banner off plays the badged
        /// animation.
        /// </summary>
        internal void UpdateCollectibleBadgeAndBannerAnimations()
        {
            if (CollectibleBannerActive)
            {
                EnableAnimationHelper(_collectiblesBadgedAnimation, false);
                EnableAnimationHelper(_collectiblesBanneredAnimation, true);
            }
            else
            {
                EnableAnimationHelper(_collectiblesBanneredAnimation, false);
                EnableAnimationHelper(_collectiblesBadgedAnimation, CollectibleBadgeActive);
            }
        }

        // Helper method which either starts or stops animation
        private void EnableAnimationHelper(SingleAnimation anim, bool active)
        {
            // Either animation reference may be left unassigned, in which case nothing happens.
            if (anim == null)
            {
                return;
            }

            if (active)
            {
                anim.Play();
            }
            else
            {
                anim.Stop();
                // After stopping, the animation is sent to its end so it rests on its final pose
                // instead of wherever it stopped.
                anim.JumpToEnd();
            }
        }
    }
}
