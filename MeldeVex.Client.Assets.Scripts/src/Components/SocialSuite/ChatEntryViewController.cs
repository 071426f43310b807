/*
 * Drives one chat row. ViewDidLoad spawns a child PlayerViewController into the view's profile
 * container. Init stores the conversation and defers the rest until the view has loaded: it wires
 * the scroll views, converts the child to two-axis dragging, and fills in the name, date and
 * unread count. Pressing the row clears the unread badge and passes the conversation to
 * ButtonAction, while the swipe's right button passes it to DeleteButtonAction. Handlers are
 * attached in ViewDidAppear and removed in ViewWillDisappear.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Chat;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class ChatEntryViewController : ViewController
    {
        private PlayerViewController _playerVC;

        public ConversationDto Conversation { get; private set; }
        public Action<ConversationDto> ButtonAction { get; set; }
        public Action<ConversationDto> DeleteButtonAction { get; set; }

        /// <summary>
        /// Conversation is set before the deferred work, so calling Init before the view loads
        /// satisfies the assertion in ViewDidLoad.
        /// </summary>
        public void Init(ConversationDto conversation, bool isSwipeEnabled, UIScrollView verticalScrollView)
        {
            Conversation = conversation;

            // Deferring matters because the callback uses _playerVC, which exists only once
            // ViewDidLoad has run.
            ExecuteWhenLoaded(() =>
                {
                    var view = GetView();
                    view.IsSwipeEnabled = isSwipeEnabled;
                    view.SetVerticalScrollView(verticalScrollView);
                    view.StretchToWidth(verticalScrollView.transform);
                    view.HideNowAndUnhideAtEndOfFrame();
                    _playerVC.ConvertToTwoAxisDrag(verticalScrollView, view.HorizontalScrollView);
                    LoadConversation();
                });
        }

        protected override void ViewDidLoad()
        {
            ResizeChildren = true;
            BaseDepth = 310;
            BasePanelDepth = 310;

            var playerProfileSpawnContainer = GetView().PlayerProfileSpawnContainer;
            _playerVC = this.InstantiateChildUiViewController<PlayerViewController>(playerProfileSpawnContainer.transform, true);
            _playerVC.OpenContext = PlayerProfileInfo.OpenContext.Chat;
            // The child profile takes the container widget's depth, so it renders at the
            // container's layer.
            _playerVC.BaseDepth = playerProfileSpawnContainer.depth;
            _playerVC.AllowChat = true;
            
            // Fires if the view loads before Init has supplied a conversation.
            WoFDebug.Assert(Conversation != null, "Somehow creating a ChatEntry without a Conversation!");
        }

        private void LoadConversation()
        {
            var player = Conversation.Player;
            _playerVC.Init(player, true, null, false, PlayerProfileInfo.OpenContext.MainMenu);
            
            var lastMessageDate = Conversation.LastMessageDate;

            var view = GetView();
            view.PlayerName = player.TruncatedDisplayName();
            // The stored date is converted to local time for display; a null date stays null.
            view.LastMessageDate = lastMessageDate.HasValue ? lastMessageDate.Value.ToLocalTime() : (DateTime?)null;
            view.UpdateUnreadCount(Conversation.UnreadCount, false);
        }

        protected override void ViewDidAppear()
        {
            var view = GetView();
            view.ButtonPressed += ButtonPressedHandler;
            view.RightButtonPressed += DeleteButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            var view = GetView();
            view.ButtonPressed -= ButtonPressedHandler;
            view.RightButtonPressed -= DeleteButtonPressedHandler;
        }

        private void ButtonPressedHandler(object sender, EventArgs e)
        {
            // The badge is cleared locally, with the default animation, before the action runs.
            GetView().UpdateUnreadCount(0);
            // Both actions are invoked through CoEx.SafeCall with the row's conversation.
            CoEx.SafeCall(ButtonAction, Conversation);
        }

        private void DeleteButtonPressedHandler(object sender, EventArgs e)
        {
            CoEx.SafeCall(DeleteButtonAction, Conversation);
        }

        private ChatEntryView GetView()
        {
            return GetView<ChatEntryView>();
        }
    }
}
