/*
 * NGUI view for the social landing screen. It exposes the table transform that landing buttons are
 * parented under and the container for the help button. It plays its intro and outro from a
 * serialized animatic collection, and it turns a hardware back press into the BackButtonPressed
 * event.
 */
using System;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SocialLandingView : View
    {
        #region Private Properties
        [SerializeField]
        private AnimaticCollection _transitionAnimaticCollection;

        [SerializeField]
        private UIWidget _helpButtonSpawnContainer;

        [SerializeField]
        private UITable _table;

        #endregion


        #region Events

        /// <summary>
        /// Raised from OnBackButtonPressed; SocialLandingViewController subscribes only while the
        /// view is on screen.
        /// </summary>
        internal event EventHandler BackButtonPressed;

        internal UIWidget HelpButtonSpawnContainer { get { return _helpButtonSpawnContainer; } }

        #endregion

        #region View Overrides

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            // Respond, unlike the Ignore used by the gift entry rows, so back presses reach
            // OnBackButtonPressed.
            get { return HardwareBackButtonSupport.Respond; }
        }

        public override Effects.ISkippableIntroOutro IntroOutroAnimation
        {
            get
            {
                return _transitionAnimaticCollection;
            }
        }

        public override void OnBackButtonPressed()
        {
            EventHandler handler = BackButtonPressed;
            handler.InvokeIfNotNull(this);
        }

        protected override void OnAwake()
        {
            base.BaseDepth = 100;
        }

        #endregion

        /// <summary>
        /// Buttons are placed under the UITable's transform so the table lays them out.
        /// </summary>
        internal Transform ButtonViewParent
        {
            get { return _table.transform; }
        }

    }
}
