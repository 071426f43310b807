/*
 * Owns the event detail view and turns its button events into its own CloseDetailsRequested and
 * DetailsActionRequested events for a parent to handle. The view is initialized once when it
 * loads. Handlers are attached on appear and removed before disappear, so each press is forwarded
 * once per visible period. DisplayEvent and RefreshEvent pass straight through to the view.
 */
using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    public class EventLobbyDetailViewController : ViewController
    {
        internal  event EventHandler CloseDetailsRequested;
        internal  event EventHandler<EventDetailEventArgs> DetailsActionRequested;

        protected override void ViewDidLoad()
        {
            AddViewControllerPanel(UISettings.BaseDepths.EventLobbyDepths.EventLobbyDetailPanelDepth);
            var detailView = GetView<EventLobbyDetailView>();
            detailView.Init();
        }

        protected override void ViewDidAppear()
        {
            var detailView = GetView<EventLobbyDetailView>();
            detailView.BackButtonPressed += BackButtonPressedHandler;
            detailView.ActionButtonPressed += ActionButtonPressedHandler;
        }

        /// <summary>
        /// Mirrors ViewDidAppear. Without it, a later reappear would add a second handler and fire
        /// each request twice.
        /// </summary>
        protected override void ViewWillDisappear()
        {
            var detailView = GetView<EventLobbyDetailView>();
            detailView.BackButtonPressed -= BackButtonPressedHandler;
            detailView.ActionButtonPressed -= ActionButtonPressedHandler;
        }
        
        public void DisplayEvent(EventModel evt, string descriptionLine)
        {
            var detailView = GetView<EventLobbyDetailView>();
            detailView.DisplayEvent(evt, descriptionLine);
        }

        public void RefreshEvent(EventModel evt, string descriptionLine)
        {
            var detailView = GetView<EventLobbyDetailView>();
            detailView.RefreshEvent(evt, descriptionLine);
        }
        
        private void BackButtonPressedHandler(object sender, EventArgs args)
        {
            // Forwards the view as sender, not this controller.
            CloseDetailsRequested.InvokeIfNotNull(sender);
        }
        
        private void ActionButtonPressedHandler(object sender, EventDetailEventArgs args)
        {
            // Passes the view's args, which carry the deep link, unchanged, with this controller
            // as sender.
            DetailsActionRequested.InvokeIfNotNull(this, args);
        }
    }
}
