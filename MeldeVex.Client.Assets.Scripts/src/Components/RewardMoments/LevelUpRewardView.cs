/*
 * Level-up reward screen that counts the level up one step at a time. Init shows the level just
 * above the old one with the prizes for a single level-up and hides the continue button. The intro
 * plays the base list intro and, after half a second, repeats the level-up animation, growing the
 * prize list after each step until NewLevel is reached. Only then is the continue button shown and
 * animated, and onComplete goes to a callback collector that also holds the base intro's callback.
 */
using MeldeVex.Client.Assets.Scripts.Components.Crafting;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Models.Common;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Locations;


using Cymetec = MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using Anim = MeldeVex.Client.Assets.Scripts.Effects;
using UISettings = MeldeVex.Client.Assets.Scripts.Constants.UISettings;
using System;
using Collections = System.Collections.Generic;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public partial class LevelUpRewardView : ListRewardItemsView
    {        
        #region Inspector Properties
        [UnityEngine.SerializeField] private MeldeVex.Client.Assets.Scripts.Utilities.Animatics.TweenAnimatic _continueButtonAnimation;
        
        [UnityEngine.SerializeField] private MeldeVex.Client.Assets.Scripts.Effects.SingleAnimation _additionalIntroAnimation;
        [UnityEngine.SerializeField] private MeldeVex.Client.Assets.Scripts.Effects.SingleAnimation _levelUpAnimation;
        
        [UnityEngine.SerializeField] private UILabel _levelLabel;

        #endregion
        #region Private Properties

        private int OldLevel { get; set; }
        private int NewLevel { get; set; }
        private LevelUpPrizes Prizes { get; set; }

        private int _level;
        /// <summary>
        /// Setting Level also writes it to the label with invariant culture, so each count-up step
        /// is visible.
        /// </summary>
        private int Level {
            get { 
                return _level;
            }
            set { 
                _level = value;

                if (_levelLabel != null) {
                    _levelLabel.text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            } 
        }

        #endregion
        #region Public Methods

        internal void Init(
            int oldLevel, int newLevel, LevelUpPrizes prizes, int? backgroundPanelLayer)
        {
            OldLevel = oldLevel;
            NewLevel = newLevel;
            Prizes = prizes;
            // Starting one above the old level makes Level - OldLevel equal 1, so the first prizes
            // shown are those for a single level-up; forceUpdate true builds a fresh item for
            // each.
            Level = OldLevel + 1;
            Init(Prizes.ForLevelUps(Level - OldLevel), true, backgroundPanelLayer, false);
            _continueButton.SafeDeactivate();
        }
        
        #endregion
        #region Public Methods (RewardView)

        public override void PlayIntroAnimations(Action onComplete)
        {
            _additionalIntroAnimation.PlayIfNotNull();
            
            var collector = new CoEx.CallbackCollector();
            base.PlayIntroAnimations(collector.AddCallback());

            CoEx.WaitAndCallback(this, 0.5f, () => {

                CountUpLevel( () => {
                 
                    _continueButton.SafeActivate();
                    _continueButtonAnimation.Play(collector.AddCallback());
                    collector.SetReady(onComplete);
                });
            });
        }

        #endregion
        #region Private Methods

        private void CountUpLevel(Action onComplete)
        {
            // Recurses from each animation's completion. With old level 4 and new level 7, Init
            // shows 5, the next two steps show 6 and 7 with prizes for 2 and 3 level-ups, and the
            // third animation finds Level equal to NewLevel and finishes.
            _levelUpAnimation.Play(() => {
                if (Level == NewLevel) {
                    CoEx.SafeCall(onComplete);
                    return;
                }

                Level++;
                int levelUps = Level - OldLevel;
                Collections.List<Prize> levelPrizes = Prizes.ForLevelUps(levelUps);
                // forceUpdate false updates items whose commodity key already exists in place and
                // adds items only for new keys.
                SetPrizes(levelPrizes, false);
                CountUpLevel(onComplete);
            });
        }

        #endregion
    }
}
