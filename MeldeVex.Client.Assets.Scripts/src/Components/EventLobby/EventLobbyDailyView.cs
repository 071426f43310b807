/*
 * Hosts a scrollable table of daily lobby content and exposes the table's transform for placing
 * rows. The back button is passed on as the BackButtonPressed event. FadeInContent either plays
 * the intro animation or hides the scroll panel.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    using System;

    using MeldeVex.Client.Assets.Scripts.Effects;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

    using UnityEngine;

    public class EventLobbyDailyView : View
    {
        [SerializeField]
        private UIScrollView _scrollView;

        [SerializeField]
        private UIAnimation _contentIntroAnimation;

        [SerializeField]
        private UITable _table;

        internal event EventHandler BackButtonPressed;

	    internal Transform TableContents
	    {
			get { return this._table.transform; }
	    }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        public override void OnBackButtonPressed()
        {
            this.BackButtonPressed.InvokeIfNotNull(this);
        }

        internal void ResetScrollView()
        {
            this._scrollView.ResetScrollViewPanel();
        }

        internal void FadeInContent(bool show)
        {
            if (show)
            {
                this._contentIntroAnimation.PlayIntro();
            }
            else
            {
                // Setting the panel's alpha to zero hides the content while its objects stay
                // active.
                this._scrollView.GetComponent<UIPanel>().alpha = 0;
            }
        }

        internal void RefreshTableLayout()
        {
            // The second ResetPosition fits the scroll view to the bounds that Reposition
            // produces.
            this._scrollView.ResetPosition();
            this._table.Reposition();
            this._scrollView.ResetPosition();
        }
    }
}
