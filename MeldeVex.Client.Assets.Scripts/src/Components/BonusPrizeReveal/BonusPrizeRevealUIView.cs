/*
 * Displays the bonus-round prize reveal. It lays out one prize per container slot, shows a win or
 * loss message, and plays the reveal timeline that matches the prize count. Init must run first,
 * because it fills PrizeNames, Solved, IsFirstBonusRoundComplete and NumberPrizes, which
 * SetPatMessage and PlayPrizeAnimation read. Each prize index addresses the same position in the
 * parallel texture, sprite, letter-cell, label and container arrays. Continue clicks are passed
 * out through ContinueButtonPressed for a controller to handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Background;
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.TimelineAnimation.Models;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Components.BonusPrizeReveal {
    public class BonusPrizeRevealUIView : View {
        internal EventHandler IntroCompleteHandler;

        internal event EventHandler ContinueButtonPressed;

        [Space( 20f )]
        [SerializeField]
        private Transform _avatarTransform;

        [SerializeField]
        private Transform _winStreakAnchor;

        [SerializeField]
        private Transform _singleRewardAnchor;

        [SerializeField]
        private Transform _winState;

        [SerializeField]
        private Transform _lossState;

        [SerializeField]
        private UIWidget _watchAdsButtonWidget;

        /// <summary>
        /// Prize containers, one per prize slot. They stay hidden from Init until
        /// PlayPrizeAnimation turns them on through RewardContainersActive.
        /// </summary>
        [SerializeField]
        private GameObject[] _containers;

        [SerializeField]
        private UITexture[] _prizeTextures;

        [SerializeField]
        private UISprite[] _prizeSprites;

        [SerializeField]
        private LetterTileCell[] _letterCells;

        [SerializeField]
        private UILabel[] _prizeTextLabels;

        [SerializeField]
        private UILabel _titleLabel;

        [SerializeField]
        private UILabel _roundTitleLabel;

        [SerializeField]
        private UILabel _winStateTitle;

        [SerializeField]
        private UILabel _winStateBody;

        [SerializeField]
        private UILabel _lossStateTitle;

        [SerializeField]
        private UILabel _lossStateSmallBody;

        [SerializeField]
        private UILabel _lossStateLargeBody;

        [Header( "Sound" )]
        public float LensFlareSfxDelay = 2f;

        /// <summary>
        /// Indexed by prize count minus one, so entry 0 serves one prize, entry 1 serves two
        /// prizes, and so on.
        /// </summary>
        [SerializeField]
        private AnimationTimeline[] _animationTimelines;

        [SerializeField]
        private SingleAnimation _lostAnimation;

        [SerializeField]
        private BackgroundViewComponent _backgroundViewComponent;

        [SerializeField]
        private UIButton _continueButton;

        internal Transform AvatarTransform {
            get {
                return _avatarTransform;
            }
        }

        internal Transform WinStreakAnchor {
            get {
                return _winStreakAnchor;
            }
        }

        internal UIWidget WatchAdsButtonWidget {
            get {
                return _watchAdsButtonWidget;
            }
        }

        public BackgroundViewComponent BackgroundViewComponent {
            get {
                return _backgroundViewComponent;
            }
        }

        private bool Solved {
            get;
            set;
        }

        private bool IsFirstBonusRoundComplete {
            get;
            set;
        }

        /// <summary>
        /// Write-only switch that applies the same active state to every container in _containers.
        /// </summary>
        private bool RewardContainersActive {
            set {
                foreach( var container in _containers ) {
                    container.SafeSetActive( value );
                }
            }
        }

        private List<string> PrizeNames {
            get;
            set;
        }

        private int NumberPrizes {
            get;
            set;
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse {
            get {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        /// <summary>
        /// Prize setup fills PrizeNames before SetPatMessage runs, because the loss message quotes
        /// the last prize name. Solved and IsFirstBonusRoundComplete are likewise assigned before
        /// that call.
        /// </summary>
        public void Init( List<BonusPrizeInfo> prizes, string title, string roundTitle, bool solved, bool isFirstBonusRoundComplete ) {
            PrizeNames = new List<string>();
            for( int i = 0; i < prizes.Count; i++ ) {
                SetupPrize( prizes[i], i );
                PrizeNames.Add( prizes[i].DisplayName );
            }

            SetTitleText( title );
            SetRoundTitleText( roundTitle );
            // Containers start hidden so nothing shows before the reveal animation.
            RewardContainersActive = false;

            NumberPrizes = prizes.Count;

            Solved = solved;
            IsFirstBonusRoundComplete = isFirstBonusRoundComplete;
            SetPatMessage();

            // With a single prize, the first container is moved to the single-reward anchor
            // instead of keeping its multi-prize position.
            if( prizes.Count == 1 ) {
                _containers[0].transform.localPosition = _singleRewardAnchor.transform.localPosition;
            }

            _continueButton.RegisterOnClickDelegateIfButtonNotNull( OnContinueButtonPressed );
        }

        /// <summary>
        /// Shows the containers, then plays the timeline that matches the prize count and hands
        /// onComplete to that timeline. For example, three prizes select _animationTimelines[2].
        /// </summary>
        public void PlayPrizeAnimation( Action onComplete ) {
            RewardContainersActive = true;

            // The lost animation and cash-drop sound play only for an unsolved round that is not
            // the first completed bonus round. The rewards sound plays in every case.
            if( !Solved && !IsFirstBonusRoundComplete ) {
                _lostAnimation.Play();
                TorneVik.Common.Singleton<Audio.AudioManager>.Instance.PlaySound( Constants.AudioClipName.Effects.ShowSummaryCashDrop );
            }
            TorneVik.Common.Singleton<Audio.AudioManager>.Instance.PlaySound( Constants.AudioClipName.Effects.TournamentRewards );
            AnimationTimeline timeline = _animationTimelines[NumberPrizes - 1];
            timeline.PlayAllAnimations( onComplete );
        }

        /// <summary>
        /// All three visuals for the slot are hidden first, then one is chosen: a texture for a
        /// gift box, a letter cell for a letter, and otherwise a sprite by icon name. The gift-box
        /// texture only appears once its icon has loaded. The label text is set in all cases.
        /// </summary>
        private void SetupPrize( BonusPrizeInfo prizeInfo, int index ) {
            _prizeSprites[index].gameObject.Deactivate();
            _prizeTextures[index].gameObject.Deactivate();
            _letterCells[index].gameObject.Deactivate();

            if( prizeInfo.IsGiftBox ) {
                SetupGiftBox( prizeInfo.InventoryItem.Key, index );
            } else if( prizeInfo.IsLetter ) {
                SetupLetter( prizeInfo.InventoryItem, index );
            } else {
                SetSprite( prizeInfo.InventoryItem.IconName, index );
            }

            SetPrizeText( prizeInfo.Text, index );
        }

        /// <summary>
        /// The icon arrives through a callback, possibly after the view is gone, so the destroyed
        /// check guards the texture write.
        /// </summary>
        private void SetupGiftBox( string boxCommodityKey, int index ) {
            GiftBoxAssetHelper.GetIcon( boxCommodityKey, ( Texture asset ) => {
                if( this.IsInvalidOrDestroyed() ) {
                    // View was destroyed before we could set the texture
                    return;
                }

                SetTexture( asset, index );
            } );
        }

        private void SetTexture( Texture texture, int index ) {
            if( this.IsInvalidOrDestroyed() ) {
                // View was destroyed before we could set the texture
                return;
            }

            // The texture object is activated only here, after the asset arrives, so a gift-box
            // slot shows no visual until loading finishes.
            _prizeTextures[index].gameObject.Activate();
            UITexture uiTexture = _prizeTextures[index];
            WoFDebug.AssertFormatted( uiTexture != null, "UITexture for prize {0} is null", index );
            uiTexture.mainTexture = texture;
        }

        private void SetupLetter( WheelCommodity commodity, int index ) {
            _letterCells[index].gameObject.SafeActivate();

            // If the commodity is not an Ingredient, the cell shows an empty letter with Common
            // rarity.
            Ingredient wheelLetter = commodity as Ingredient;
            string letter = string.Empty;
            IngredientRarity rarity = IngredientRarity.Common;

            if( wheelLetter != null ) {
                letter = wheelLetter.Name;
                rarity = wheelLetter.Rarity;
            }

            _letterCells[index].Letter = letter;
            _letterCells[index].Rarity = rarity;
        }

        private void SetSprite( string spriteName, int index ) {
            _prizeSprites[index].gameObject.Activate();
            _prizeSprites[index].spriteName = spriteName;
        }

        private void SetPrizeText( string text, int index ) {
            _prizeTextLabels[index].text = text;
        }

        private void SetTitleText( string title ) {
            _titleLabel.text = title;
        }

        private void SetRoundTitleText( string roundTitle ) {
            _roundTitleLabel.text = roundTitle;
        }

        /// <summary>
        /// Shows either the win group or the loss group, depending on Solved. The title is a random
        /// pick from the matching message list, and the body text depends on
        /// IsFirstBonusRoundComplete.
        /// </summary>
        private void SetPatMessage() {
            _winState.gameObject.SetActive( Solved );
            _lossState.gameObject.SetActive( !Solved );

            if( Solved ) {
                string message = Constants.UISettings.BonusPrizeRevealWinMessages.PickOne();

                _winStateTitle.SafeSetTextOrDeactivate( message );

                // On a win that is not the first completed bonus round, the body label keeps
                // whatever content it already had.
                if( IsFirstBonusRoundComplete ) {
                    _winStateBody.SafeSetTextOrDeactivate( "Winning the Bonus Round awards a Gift Box full of souvenirs and other exciting prizes!" );
                }
            } else {
                string message = Constants.UISettings.BonusPrizeRevealLossMessages.PickOne();

                _lossStateTitle.SafeSetTextOrDeactivate( message );

                // On a loss in the first completed bonus round, the large body explains the free
                // gift box. Otherwise the small body invites another try for the last prize in
                // PrizeNames.
                if( IsFirstBonusRoundComplete ) {
                    _lossStateSmallBody.SafeDeactivate();
                    _lossStateLargeBody.SafeActivate();
                    _lossStateLargeBody.SafeSetTextOrDeactivate( "Winning the Bonus Round awards a Gift Box full of souvenirs and other exciting prizes!\n\nWe'll give you this first Gift Box for free!" );
                } else {
                    _lossStateSmallBody.SafeActivate();
                    _lossStateLargeBody.SafeDeactivate();
                    // With an empty prize list, LastOrDefault gives null and string.Format renders
                    // it as empty, so the sentence ends after "win".
                    string lastPrizeName = PrizeNames.LastOrDefault();
                    string body = string.Format( "Play again for a chance to win {0}", lastPrizeName );
                    _lossStateSmallBody.SafeSetTextOrDeactivate( body );
                }
            }
        }

        /// <summary>
        /// Relays the button click to ContinueButtonPressed subscribers, with this view as sender.
        /// </summary>
        private void OnContinueButtonPressed() {
            ContinueButtonPressed.InvokeIfNotNull( this );
        }
    }
}
