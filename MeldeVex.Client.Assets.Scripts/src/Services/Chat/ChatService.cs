using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Services.Messaging;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Chat;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Chat
{
    /// <summary>
    /// The player's chat conversations (routes conversation/ and conversation/{id}/hide) and the
    /// unread message count of each, kept current from the messaging events.
    /// </summary>
    public class ChatService : Singleton<ChatService>, IDomainEventHandler,
        IDomainEventHandler<MessagesReceivedEvent>,
        IDomainEventHandler<MarkMessagesAsReadEvent>,
        IDomainEventHandler<UserLoggedOutEvent>
    {
        /// <summary>
        /// Unread message count by the user id of the other player.
        /// </summary>
        private readonly Dictionary<int, int> _unreadCounts = new Dictionary<int, int>();

        [Obsolete("Use instance property to access singleton", true)]
        public ChatService()
        {
        }

        public void Initialize()
        {
            DomainEvents.RegisterDomainEventHandler((IDomainEventHandler)this);
        }

        /// <summary>
        /// Reloads the first page of conversations and with it the unread counts.
        /// </summary>
        public void RefreshData(Action<Error> onComplete = null)
        {
            _unreadCounts.Clear();
            ListConversations(null, (response, error) => onComplete.SafeCall(error));
        }

        /// <summary>
        /// Unread messages from one player, or from everyone when no user id is given.
        /// </summary>
        public int GetUnreadMessageCount(int? userId = null)
        {
            return userId.HasValue ? _unreadCounts.GetValueOrDefault(userId.Value) : _unreadCounts.Values.Sum();
        }

        /// <summary>
        /// Fetches one page of conversations (the first when page is null); their unread counts
        /// replace the ones held for the same players.
        /// </summary>
        public void ListConversations(int? page, Action<ListConversationsResponse, Error> callback)
        {
            var request = WheelNetworkRequestFactory.ListConversations(page, response =>
            {
                if (response.Error == null && response.Data != null && response.Data.ActiveConversations != null)
                {
                    foreach (var conversation in response.Data.ActiveConversations.Where(c => c != null && c.Player != null))
                    {
                        _unreadCounts[conversation.Player.UserId] = conversation.UnreadCount;
                    }

                    DomainEvents.Raise(new ConversationUpdatedEvent());
                }

                callback.SafeCall(response.Data, response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        /// <summary>
        /// Hides the conversation with a player; the callback tells whether the server did it.
        /// </summary>
        public void HideConversation(int userId, Action<bool, Error> callback)
        {
            var request = WheelNetworkRequestFactory.HideConversation(userId, response =>
            {
                var isSuccess = response.Error == null && response.IsSuccess;
                if (isSuccess && _unreadCounts.Remove(userId))
                {
                    DomainEvents.Raise(new ConversationUpdatedEvent());
                }

                callback.SafeCall(isSuccess, response.Error);
            });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        public void Handle(MessagesReceivedEvent evt)
        {
            _unreadCounts.IncrementValue(evt.UserId, 1);
            DomainEvents.Raise(new ConversationUpdatedEvent());
        }

        public void Handle(MarkMessagesAsReadEvent evt)
        {
            _unreadCounts[evt.UserId] = 0;
            DomainEvents.Raise(new ConversationUpdatedEvent());
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            _unreadCounts.Clear();
            DomainEvents.Raise(new ConversationUpdatedEvent());
        }
    }
}
