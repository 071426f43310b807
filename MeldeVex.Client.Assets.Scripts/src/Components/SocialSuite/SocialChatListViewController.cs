/*
 * Shows the player's chat conversations as a paged list with one entry per other player, fetched
 * from the chat service a page at a time. Each request's result is held in a one-page buffer.
 * Loading moves the buffered page into entries and at once requests the next page. The Load More
 * button appears only once that next page has arrived non-empty. Entries are keyed by the other
 * player's user ID, which also drives opening a chat, hiding a conversation and removing its
 * entry; button handlers are attached on appear and detached before disappear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Chat;
using MeldeVex.Client.Assets.Scripts.Services.Messaging;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Chat;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SocialChatListViewController : ViewController, IStackViewController
    {


        /// <summary>
        /// Raised with null arguments when the back button is pressed, so the owning stack can pop
        /// this screen.
        /// </summary>
        public event EventHandler<PopViewControllerEventArgs> PopViewController;



        /// <summary>
        /// Entries on screen, keyed by the other player's user ID; a conversation whose player is
        /// already a key is skipped rather than added again.
        /// </summary>
        private IDictionary<int, ChatEntryViewController> ChatEntryVCs { get; set; }
        /// <summary>
        /// Page number sent with the next list request; starts at 1 and advances on every request,
        /// whether or not it succeeds.
        /// </summary>
        private int NextPage { get; set; }
        /// <summary>
        /// Result of the latest successful request, cleared once moved into entries; stays null
        /// after a failed request.
        /// </summary>
        private List<ConversationDto> NextPageConversations { get; set; }
        private bool IsNextPageAvailable
        {
            // True only when the buffer holds at least one conversation, so a null or empty page
            // ends paging.
            get { return !NextPageConversations.IsNullOrEmpty(); }
        }

        protected override void ViewDidLoad()
        {
            SocialChatListView view = GetView();

            UIWidget helpButtonContainer = view.HelpButtonSpawnContainer;
            this.InstantiateChildUiViewController<HelpButtonViewController>(helpButtonContainer.transform).Setup(HelpShiftSettings.ChatId, helpButtonContainer);

            view.EmptyIndicatorText = "No Chat message to show. \n\nCheck out suggested chats on the previous screen.";

            ChatEntryVCs = new Dictionary<int, ChatEntryViewController>();
            NextPage = 1;

            Singleton<UIService>.Instance.ShowActivityIndicator("Loading conversations", true, false);

            // Page 1 is fetched first; its completion fills the list and, through
            // LoadConversations, starts the fetch of page 2.
            FetchConversations(() =>
            {
                LoadConversations();
                // Runs after LoadConversations has cleared the buffer, so the indicator shows
                // exactly when no entry was created.
                UpdateEmptyIndicator();

                Singleton<UIService>.Instance.HideActivityIndicator();
            });
        }

        protected override void ViewDidAppear()
        {
            SocialChatListView view = GetView();

            // Subscribed on each appear and removed in ViewWillDisappear, so handlers do not stack
            // across repeated appearances.
            view.BackButtonPressed += BackButtonPressedHandler;
            view.LoadMoreButtonPressed += LoadMoreButtonPressedHandler;
        }

        protected override void ViewWillDisappear()
        {
            SocialChatListView view = GetView();

            view.BackButtonPressed -= BackButtonPressedHandler;
            view.LoadMoreButtonPressed -= LoadMoreButtonPressedHandler;
        }



        private void BackButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            PopViewController.InvokeIfNotNull(this, new PopViewControllerEventArgs(null));
        }

        private void LoadMoreButtonPressedHandler(object sender, EventArgs eventArgs)
        {
            LoadConversations();
        }



        private SocialChatListView GetView()
        {
            return GetView<SocialChatListView>();
        }



        private void FetchConversations(Action onComplete = null)
        {
            // NextPage++ passes the current page and advances the counter before the reply; the
            // first call requests page 1 and leaves NextPage at 2.
            Singleton<ChatService>.Instance.ListConversations(NextPage++, (response, error) =>
            {
                if (error != null)
                {
                    // On error the buffer keeps its value, which is null here because
                    // LoadConversations clears it before fetching, so the Load More button stays
                    // hidden.
                    Singleton<AlertService>.Instance.AlertUser(error, alertCategory: AlertCategory.Error);
                }
                else
                {
                    NextPageConversations = (response == null) ? null : response.ActiveConversations;
                }

                // The completion runs on both paths, so the activity indicator is hidden and the
                // layout updated even after an error.
                onComplete.SafeCall();
            });
        }

        private void LoadConversations()
        {
            SocialChatListView view = GetView();
            // Hidden first so it cannot be pressed again while the prefetch below is in flight; it
            // reappears only if that prefetch returns conversations.
            view.ToggleLoadMoreButton(false);

            if (IsNextPageAvailable)
            {
                Transform parentTransform = view.Table.transform;

                foreach (ConversationDto conversation in NextPageConversations)
                {
                    if (ChatEntryVCs.ContainsKey(conversation.Player.UserId))
                        continue;

                    CreateChatEntry(conversation, parentTransform);
                }

                // Cleared before prefetching so a failed prefetch leaves no page to show and these
                // entries are not offered again.
                NextPageConversations = null;

                FetchConversations(() =>
                {
                    // The reply arrives later and the screen may be gone by then, so the view is
                    // checked before use.
                    if (!view.IsInvalidOrDestroyed())
                    {
                        view.ToggleLoadMoreButton(IsNextPageAvailable);
                        view.Reposition();
                    }
                });
            }

            // Lays out the entries just added; when no page was buffered this is the only work
            // done.
            view.Reposition();
        }



        private void CreateChatEntry(ConversationDto conversation, Transform parentTransform)
        {
            // Created without a parent, then moved under the list table and registered as a child.
            ChatEntryViewController chatEntryVC = ViewControllerExtensions.InstantiateUiViewController<ChatEntryViewController>(null);
            chatEntryVC.Init(conversation, true, GetView().ScrollView);
            chatEntryVC.ButtonAction = OpenConversation;
            chatEntryVC.DeleteButtonAction = HideConversation;

            chatEntryVC.ResetTransformToNewParent(parentTransform);

            AddChild(chatEntryVC);

            // Indexer assignment, so a second entry for the same user would replace the first in
            // the map.
            ChatEntryVCs[conversation.Player.UserId] = chatEntryVC;
        }

        private void UpdateEmptyIndicator()
        {
            // Shown only when no entry exists and no page is waiting in the buffer.
            GetView().ToggleEmptyIndicator(ChatEntryVCs.IsNullOrEmpty() && !IsNextPageAvailable);
        }



        private void OpenConversation(ConversationDto conversation)
        {
            BasePlayer player = conversation.Player;
            int friendUserId = player.UserId;

            // For a blocked user the friends service shows an alert, and neither the chat nor the
            // analytics event follows.
            if (Singleton<FriendsService>.Instance.AlertIfUserIsBlocked(friendUserId))
            {
                return;
            }

            Singleton<MessageService>.Instance.OpenChatWithUser(friendUserId, player.TruncatedDisplayName());
            Singleton<AnalyticsService>.Instance.TrackChatOpen(friendUserId, SocialSuiteInfo.ChatContext.ChatPage);
        }

        private void HideConversation(ConversationDto conversation)
        {
            Singleton<UIService>.Instance.ShowActivityIndicator("Hiding a conversation", true, false);

            // Hidden on the server by user ID; the indicator is removed before the result is
            // checked, so it never stays up.
            Singleton<ChatService>.Instance.HideConversation(conversation.Player.UserId, (isSuccess, error) =>
            {
                Singleton<UIService>.Instance.HideActivityIndicator();

                if (error != null)
                {
                    Singleton<AlertService>.Instance.AlertUser(error, alertCategory: AlertCategory.Error);
                }
                else if (isSuccess)
                {
                    // Removed only on success; a false result with no error leaves the entry in
                    // place without any alert.
                    RemoveChatEntry(conversation);
                }
            });
        }


        private void RemoveChatEntry(ConversationDto conversation)
        {
            int friendUserId = conversation.Player.UserId;

            ChatEntryViewController chatEntryVC;
            if (ChatEntryVCs.TryGetValue(friendUserId, out chatEntryVC) && chatEntryVC != null)
            {
                // The table is repositioned through the callback once the entry has been removed.
                RemoveChild(chatEntryVC, GetView().Reposition);
            }

            // The key is dropped even when the stored value was null, so the empty indicator
            // counts correctly.
            ChatEntryVCs.Remove(friendUserId);

            UpdateEmptyIndicator();
        }
    }
}
