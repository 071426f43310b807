/*
 * Sets up the general reward moment and ties its header type to navigation and audio. Init stores
 * the header type and extra text and passes prizes and flow options to the inherited Init. If a
 * view exists, it initializes the view right away. InitView sets up the view again from the stored
 * properties with the same arguments. Only CollectionComplete changes behavior. It gives
 * claim-control navigation, requests a collapsed navigation header and plays the
 * collection-complete sound when the view appears. Every other header type leaves navigation
 * ignored.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Common.Models.Game;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.RewardMoments
{
    public class GeneralRewardViewController : ListRewardItemsViewController
    {
        #region Properties

        protected GeneralRewardView.HeaderType HeaderType { get; set; }
        protected string AdditionalText { get; set; }

        #endregion

        #region Methods
        public void Init(GeneralRewardView.HeaderType headerType, List<Prize> prizes, Action onComplete, bool autoContinue = false, bool hideBackground = false,
            bool suppressAdjustInventoryLocally = false, Action<Action<bool>> onClaimButtonPressed = null, string additionalText = null)
        {
            // These values are stored before the inherited Init runs, so InitView reads this
            // call's header type and text whenever it runs.
            SuppressAdjustInventoryLocally = suppressAdjustInventoryLocally;
            HeaderType = headerType;
            AdditionalText = additionalText;
            Init(prizes, onComplete, autoContinue, hideBackground,onClaimButtonPressed);

            var view = GetView<GeneralRewardView>();
            // With no view yet, only the stored values are kept, and InitView applies them later.
            if (view != null)
            {
                // The continue button is shown only when the reward does not auto-continue.
                view.Init(headerType, prizes, !autoContinue, UISettings.BaseDepths.RewardMomentDepths.BackgroundPanelDepth, hideBackground, additionalText);
            }
        }



        /// ----- OVERRIDES

        public override NavigationContentType NavigationContentType
        {
            get
            {
                if (HeaderType == GeneralRewardView.HeaderType.CollectionComplete)
                {
                    // Only collection-complete rewards report claim-control navigation. All others
                    // return Ignore.
                    return NavigationContentType.ClaimControl;
                }
                return NavigationContentType.Ignore;
            }
        }

        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            if (HeaderType == GeneralRewardView.HeaderType.CollectionComplete)
            {
                // Collection-complete rewards request a collapsed navigation header. Other types
                // return null.
                return new NavigationHeaderStateRequest(HeaderConfig.Collapsed());
            }

            return null;
        }

        protected override void InitView()
        {
            // Uses the same arguments as Init, taken from the stored properties and inherited
            // state.
            GetView<GeneralRewardView>().Init(HeaderType, Prizes, !AutoContinue, UISettings.BaseDepths.RewardMomentDepths.BackgroundPanelDepth, HideBackground, AdditionalText);
        }

        protected override void ViewDidAppear()
        {
            // The inherited appear logic runs before the sound plays.
            base.ViewDidAppear();

            if (HeaderType == GeneralRewardView.HeaderType.CollectionComplete)
            {
                // The collection-complete sound plays each time the view appears with that header
                // type.
                Singleton<PatAudioManager>.Instance.PlayAudio(PatAudioClip.WorldTour.CollectionComplete);
            }

        }

        #endregion
    }
}
