/*
 * Runs a one-to-one chat whose screen lives in native Android code. The service fetches messages
 * through the queued network layer and keeps them in one ordered list. It pushes them to the
 * Android side as Base64-encoded JSON through static Java calls. OpenChatWithUser must succeed
 * before the other chat calls, because it sets the current recipient that later methods read with
 * .Value. While a chat is open, a countdown timer polls for newer messages and restarts itself,
 * and a new-message notification for the open chat zeroes that timer. EndChat clears the
 * recipient, stops polling and runs the stored callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Notifications;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UserService = MeldeVex.Client.Assets.Scripts.Services.Users.UserService;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.CountingTimer;
using MeldeVex.Common;
using MeldeVex.Common.Models.Social;
using TorneVik.Client.Services;
using TorneVik.Common;
using HSMiniJSON;
using UnityEngine;
using AOT;

namespace MeldeVex.Client.Assets.Scripts.Services.Messaging
{
	/// <summary>
	/// The MonoPInvokeCallback methods below are static, as that attribute requires, so they reach
	/// chat state through Singleton&lt;MessageService&gt;.Instance rather than this.
	/// </summary>
	public class MessageService : Singleton<MessageService>, IDomainEventHandler<DidReceiveNotificationEvent>
	{
		/// <summary>
		/// Java class whose static methods the chat bridge invokes; each method-name constant below
		/// must match a static method declared on it.
		/// </summary>
		private const string WofActivityClass = "com.cymetec.WofUnityActivity";

		private const string StartChatActivityMethod = "startChat";
		private const string MessagesLoadedMethod = "messagesLoaded";
		private const string MessagesLoadedFailedMethod = "messagesLoadedFailed";
		private const string MessagesSentMethod = "messagesSent";
		private const string MessagesSentFailedMethod = "messagesSentFailed";
		private const string CloseChatActivityMethod = "closeChat";

		static void StartChatAndroid()
		{
			CallStaticAndroidMethod(WofActivityClass, StartChatActivityMethod);
		}

		static void MessagesLoadedAndroid(string base64Payload)
		{
			CallStaticAndroidMethod(WofActivityClass, MessagesLoadedMethod, base64Payload);
		}

		static void MessagesLoadedFailedAndroid(string error, string description)
		{
			CallStaticAndroidMethod(WofActivityClass, MessagesLoadedFailedMethod, error, description);
		}

		static void MessageSentAndroid(string base64Message)
		{
			CallStaticAndroidMethod(WofActivityClass, MessagesSentMethod, base64Message);
		}

		static void MessageSentFailedAndroid(string guid)
		{
			CallStaticAndroidMethod(WofActivityClass, MessagesSentFailedMethod, guid);
		}

		static void CloseChatAndroid()
		{
			// Uses the typed overload, so the Java method is invoked as one returning a boolean;
			// that result is discarded.
			CallStaticAndroidMethod<bool>(WofActivityClass, CloseChatActivityMethod);
		}

		static void CallStaticAndroidMethod(string activityName, string methodName, params object[] args)
		{
			// A new AndroidJavaClass is made for each call and disposed by the using block, so no
			// Java reference is held between calls.
			using (AndroidJavaClass androidObject = new AndroidJavaClass(activityName))
			{
				androidObject.CallStatic(methodName, args);
				WoFDebug.Log(methodName + " Called with params: " + args);
			}
		}

		static ReturnType CallStaticAndroidMethod<ReturnType>(string activityName, string methodName, params object[] args)
		{
			using (AndroidJavaClass androidObject = new AndroidJavaClass(activityName))
			{
				WoFDebug.LogFormatted("{1}<{0}> Called with params: {2}", typeof(ReturnType).Name, methodName, args);
				return androidObject.CallStatic<ReturnType>(methodName, args);
			}
		}

		/// <summary>
		/// Messages of the open chat, oldest first: older pages are inserted at the front and newer
		/// ones appended, so the first and last items are the paging and polling bounds.
		/// </summary>
		private readonly List<Message> _messages;
		/// <summary>
		/// Non-null only while a chat is open: it is set after the first load succeeds and cleared
		/// by EndChat. Methods that read .Value throw when no chat is open.
		/// </summary>
		private int? CurrentRecipientUserId { get; set; }
		private string CurrentRecipientDisplayName { get; set; }
		private CountDownTimerModel RefreshMessagesTimer { get; set; }
		/// <summary>
		/// Set by Handle when a notification arrives for the open chat; cleared by the next poll or
		/// by EndChat.
		/// </summary>
		private bool HasNewMessages { get; set; }
		private Action OnChatEnded { get; set; }
		private Action OnCloseChatComplete { get; set; }

		/// <summary>
		/// Passing true makes any direct call to this constructor a compile error.
		/// </summary>
		[System.ObsoleteAttribute("Use instance property to access singleton", true)]
		public MessageService()
		{
			RefreshMessagesTimer = new CountDownTimerModel();
			_messages = new List<Message>();
		}

		/// <summary>
		/// Without this call the timer's expiry never triggers polling and notifications never
		/// reach Handle.
		/// </summary>
		public void Initialize()
		{
			RefreshMessagesTimer.CountDownTimerExpired += RefreshMessagesTimerExpiredHandler;
			DomainEvents.RegisterDomainEventHandler(this);
		}

		/// <summary>
		/// With no argument this tells whether any chat is open; with an id, whether the open chat
		/// is with that user. With chat 7 open: IsChatOpened(7) is true, IsChatOpened(9) false;
		/// with none open both are false.
		/// </summary>
		public bool IsChatOpened(int? recipientUserId = null)
		{
			return CurrentRecipientUserId != null && (recipientUserId == null || recipientUserId == CurrentRecipientUserId);
		}

		/// <summary>
		/// Builds the request but does not queue it; the callback receives both the data and the
		/// error.
		/// </summary>
		private WheelNetworkRequest GetMessagesRequest(int recipientUserId, long? beforeMessageId, long? afterMessageId, Action<List<Message>, Error> callback)
		{
			return WheelNetworkRequestFactory.GetMessages(recipientUserId, beforeMessageId, afterMessageId, response => {
				CoEx.SafeCall<List<Message>, Error>(callback, response.Data, response.Error);
			});
		}

		/// <summary>
		/// Results go only to the callback; unlike GetMessages, this does not touch the cached
		/// list.
		/// </summary>
		public void ListMessages(int recipientUserId, int? beforeMessageId, int? afterMessageId, Action<List<Message>, Error> callback)
		{
			WheelNetworkService.QueueNetworkRequest(GetMessagesRequest(recipientUserId, beforeMessageId, afterMessageId, callback));
		}

		public void OpenChatWithUser(int recipientUserId, string recipientDisplayName, Action onChatEnded = null)
		{
			// Cleared first so the cache holds only this conversation once the first page arrives.
			_messages.Clear();

			Singleton<UIService>.Instance.ShowActivityIndicator("Loading", true, false);

			// Queued now, but GetMessages sets its DependsOn to the fetch request.
			var markMessagesAsReadRequest = MarkMessagesAsRead(recipientUserId, NetworkRequestPriority.Low);

			GetMessages(recipientUserId, null, null, markMessagesAsReadRequest, (messages, error) => {
				if(error == null)
				{
					// Chat state is stored only on success, so a failed open leaves no chat open.
					CurrentRecipientUserId = recipientUserId;

					CurrentRecipientDisplayName = recipientDisplayName;

					OnChatEnded = onChatEnded;

					// The native screen is started before the first batch is pushed to it.
					StartChatAndroid();

					// An empty conversation can still show an info header, taken from the
					// suggested-friend data.
					if(messages.IsNullOrEmpty())
					{
						var headerMessage = GetHeaderMessage();

						if(headerMessage != null)
						{
							messages = messages.ToEmptyIfNull();
							messages.Add(headerMessage);
						}
					}

					SendMessagesToNative(messages);

					// The activity indicator stays up on this path; EndChat hides it.
					StartRefreshMessagesTimer();
				}
				else
				{
					Singleton<UIService>.Instance.HideActivityIndicator();

					Singleton<AlertService>.Instance.AlertNetworkErrorTextOnly("Could not connect to the internet. Please check your connection.");
				}
			});
		}

		/// <summary>
		/// Returns a local Info message attributed to the recipient when they are a suggested
		/// friend whose source has configured text, otherwise null. It needs an open chat because
		/// it reads CurrentRecipientUserId.Value.
		/// </summary>
		Message GetHeaderMessage()
		{
			var recipientUserId = CurrentRecipientUserId.Value;

			var suggestFriend = Singleton<FriendsService>.Instance.SuggestedFriends.Find(item => item.BasePlayer.UserId == recipientUserId);

			string sourceText;

			if(suggestFriend != null && MenuUISettings.ChatUI.SuggestedFriendSourceTexts.TryGetValue(suggestFriend.SuggestedFriendSource, out sourceText))
			{
				return new Message()
				{
					SenderUserId = recipientUserId,
					Text = sourceText,
					MessageType = MessageType.Info
				};
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Null messages give an empty list. Each batch resends recipient name and block state,
		/// while both image URLs are sent as null.
		/// </summary>
		static void SendMessagesToNative(IEnumerable<Message> messages)
		{
			var messagesList = new List<Dictionary<string, object>>();

			if(messages != null)
			{
				foreach(var message in messages)
				{
					messagesList.Add(ConvertMessageToDictionary(message));
				}
			}

			var recipientUserId = Singleton<MessageService>.Instance.CurrentRecipientUserId.Value;

			var payload = new Dictionary<string, object>()
			{
				{ "DeviceUserDtoId", Singleton<UserService>.Instance.DeviceUserDtoId },
				{ "DeviceImageUrl", null },
				{ "RecipientUserId", recipientUserId },
				{ "RecipientImageUrl", null },
				{ "RecipientName", Singleton<MessageService>.Instance.CurrentRecipientDisplayName },
				{ "IsRecipientBlocked", Singleton<FriendsService>.Instance.IsUserBlocked(recipientUserId) },
				{ "Messages", messagesList }
			};

			//Android需要直接拿到String对象，我们这里传入了一个经过Base64编码的字符串。
			var serializedPayload = Json.Serialize(payload);

			var base64Payload = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(serializedPayload));

			MessagesLoadedAndroid(base64Payload);
		}

		static void SendMessagesLoadingFailureToNative(Error error)
		{
			string errorCode;

			string loadMoreMessagesFailedError;

			// The error code and alert text from the alert service become the two arguments of the
			// native failure call.
			Singleton<AlertService>.Instance.GetErrorAlertText(error, false, out errorCode, out loadMoreMessagesFailedError);

			MessagesLoadedFailedAndroid(errorCode, loadMoreMessagesFailedError);
		}

		static Dictionary<string, object> ConvertMessageToDictionary(Message message)
		{
			const string DateFormat = "/Date({0})/";

			// Wraps epoch milliseconds in the /Date(...)/ form; a value of 1500 gives
			// "/Date(1500)/".
			string date = string.Format(DateFormat, message.SentDate.ToLocalTime().EpochMs());

			return new Dictionary<string, object> {
					{ "Id", message.Id },
					{ "ConversationId", message.ConversationId },
					{ "SenderUserId", message.SenderUserId },
					{ "Text", message.Text },
					{ "MessageType", (int)message.MessageType },
					{ "SentDate", date }
				};
		}

		/// <summary>
		/// Results are cached only when there is no error and the list is not null: a before-id
		/// means an older page, inserted at the front, and anything else is appended. onComplete
		/// gets the raw result either way.
		/// </summary>
		private static void GetMessages(int recipientUserId, long? beforeMessageId, long? afterMessageId, WheelNetworkRequest dependentRequest, Action<List<Message>, Error> onComplete)
		{
			var request = Singleton<MessageService>.Instance.GetMessagesRequest(recipientUserId, beforeMessageId, afterMessageId, (messages, error) => {
				if(error == null && messages != null)
				{
					if(beforeMessageId != null)
					{
						Singleton<MessageService>.Instance._messages.InsertRange(0, messages);
					}
					else
					{
						Singleton<MessageService>.Instance._messages.AddRange(messages);
					}
				}

				CoEx.SafeCall(onComplete, messages, error);
			});

			if (dependentRequest != null)
			{
				dependentRequest.DependsOn = request;
			}

			WheelNetworkService.QueueNetworkRequest(request);
		}

		/// <summary>
		/// Queues the request right away and returns it so the caller can chain it.
		/// MarkMessagesAsReadEvent is raised only when the server reports no error.
		/// </summary>
		private static WheelNetworkRequest MarkMessagesAsRead(int recipientUserId, NetworkRequestPriority priority)
		{
			var request = WheelNetworkRequestFactory.Read(recipientUserId, response => {
				if(response.Error == null)
				{
					DomainEvents.Raise(new MarkMessagesAsReadEvent(recipientUserId));
				}
			}, priority);

			WheelNetworkService.QueueNetworkRequest(request);

			return request;
		}

		public void SendMessage(string message, string guid)
		{
			OnSendMessage(message, guid);
		}

		/// <summary>
		/// The text arrives Base64-encoded from native code; guid identifies the pending message so
		/// native code can mark it failed.
		/// </summary>
		[MonoPInvokeCallback(typeof(SendMessageHandler))]
		static void OnSendMessage(string message, string guid)
		{
			// The recipient is captured now, so the response is checked against this user even if
			// the chat changed meanwhile.
			int recipientUserId = Singleton<MessageService>.Instance.CurrentRecipientUserId.Value;

			var request = new MessageCreateRequest()
			{
				RecipientUserId = recipientUserId,
				Message = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(message))
			};

			var sendMessageRequest = WheelNetworkRequestFactory.Create(request, response => {
				// Success needs both IsSuccess and no error; any other result reports the guid as
				// failed.
				if(response.IsSuccess && response.Error == null)
				{
					// The sent message is cached and echoed only if the same chat is still open.
					// The sound and MessageSentEvent happen regardless.
					if(Singleton<MessageService>.Instance.IsChatOpened(recipientUserId))
					{
						Singleton<MessageService>.Instance._messages.Add(response.Data);

						var serializedPayload = Json.Serialize(ConvertMessageToDictionary(response.Data));

						var base64Payload = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(serializedPayload));

						MessageSentAndroid(base64Payload);
					}

					Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.ChatSent);
					
					DomainEvents.Raise(new MessageSentEvent(recipientUserId));
				}
				else
				{
					MessageSentFailedAndroid(guid);
				}
			});

			WheelNetworkService.QueueNetworkRequest(sendMessageRequest);
		}

		/// <summary>
		/// The server-side clear, queued with High priority and no callback, happens only when
		/// messages are cached. The header is re-sent either way, and GetHeaderMessage needs an
		/// open chat.
		/// </summary>
		public void ClearMessages()
		{
            if(!_messages.IsNullOrEmpty())
            {
                _messages.Clear();

                var recipientUserId = CurrentRecipientUserId.Value;

                var request = WheelNetworkRequestFactory.Clear(recipientUserId, null, NetworkRequestPriority.High);

                WheelNetworkService.QueueNetworkRequest(request);
            }

			var headerMessage = GetHeaderMessage();

			if(headerMessage != null)
			{
				SendMessagesToNative(new List<Message>() { headerMessage });
			}
		}

		[MonoPInvokeCallback(typeof(ClearMessagesHandler))]
		static void OnClearMessages()
		{
			Singleton<MessageService>.Instance.ClearMessages();
		}

		public void LoadMoreMessages()
		{
			OnLoadMoreMessages();
		}

		[MonoPInvokeCallback(typeof(LoadMoreMessagesHandler))]
		static void OnLoadMoreMessages()
		{
			WoFDebug.Log("OnLoadMoreMessages");

			// The oldest cached id bounds the page; with nothing cached it stays 0.
			long oldestLoadedMessageId = 0;
			var message = Singleton<MessageService>.Instance._messages.FirstOrDefault();
			if(message != null)
			{
				oldestLoadedMessageId = message.Id;
			}

			// GetMessages prepends the older page to the cache before this callback pushes it to
			// native code. A failure goes to native code as an error code and text.
			GetMessages(Singleton<MessageService>.Instance.CurrentRecipientUserId.Value, oldestLoadedMessageId, null, null, (messages, error) => {
				if(error == null)
				{
					SendMessagesToNative(messages);
				}
				else
				{
					SendMessagesLoadingFailureToNative(error);
				}
			});
		}

		void StartRefreshMessagesTimer()
		{
			// The interval comes from the chat configuration.
			RefreshMessagesTimer.Start(GameConfigurations.Chat.RefreshMessagesInterval);
		}

		void RefreshMessagesTimerExpiredHandler(object sender, EventArgs args)
		{
			// The timer restarts only if the chat is still open, even after an error, so polling
			// stops once EndChat runs.
			LoadNewMessages((error, isChatOpened) => {
				if(isChatOpened)
				{
					StartRefreshMessagesTimer();
				}
			});
		}

		/// <summary>
		/// Fetches messages after the newest cached id (0 if none) and marks the conversation read
		/// on every poll. Whether the chat is open is checked when the response arrives, so a late
		/// response is cached but not pushed to native code.
		/// </summary>
		void LoadNewMessages(Action<Error, bool> onComplete)
		{
			WoFDebug.Assert(CurrentRecipientUserId != null, "Chat isn't opened!");
			
			int recipientUserId = CurrentRecipientUserId.Value;

			long latestLoadedMessageId = 0;
			var message = _messages.LastOrDefault();
			if(message != null)
			{
				latestLoadedMessageId = message.Id;
			}

			var markMessagesActionRequest = MarkMessagesAsRead(recipientUserId, NetworkRequestPriority.Low);

			GetMessages(recipientUserId, null, latestLoadedMessageId, markMessagesActionRequest, (messages, error) => {
				var isChatOpened = IsChatOpened(recipientUserId);

				if(error == null && isChatOpened)
				{
					// An empty batch is still pushed, but the sound plays only when messages
					// arrived.
					SendMessagesToNative(messages);

					if(!messages.IsNullOrEmpty())
					{
						Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.ChatReceived);
					}
				}

				if(isChatOpened && HasNewMessages)
				{
					HasNewMessages = false;
				}

				CoEx.SafeCall(onComplete, error, isChatOpened);
			});
		}

		/// <summary>
		/// Does nothing with no chat open. Otherwise it stores onComplete for EndChat to run and
		/// asks the native screen to close.
		/// </summary>
		public void CloseChat(Action onComplete = null)
		{
			if(!IsChatOpened())
				return;

			OnCloseChatComplete = onComplete;

			CloseChatAndroid();
		}

		public void BlockUser()
		{
			OnBlockUser();
		}

		[MonoPInvokeCallback(typeof(BlockUserHandler))]
		static void OnBlockUser()
		{
			// Uses the open chat's recipient; BlockUser gets a null callback.
			var recipientUserId = Singleton<MessageService>.Instance.CurrentRecipientUserId.Value;

			Singleton<FriendsService>.Instance.BlockUser(recipientUserId, null);
		}

		/// <summary>
		/// Chat state is reset and the timer stopped before the callbacks run. Each callback is
		/// then cleared so it runs at most once.
		/// </summary>
		public void EndChat()
		{
			Singleton<UIService>.Instance.HideActivityIndicator();

			WoFDebug.Log("EndChat");
			CurrentRecipientUserId = null;
			CurrentRecipientDisplayName = null;
			RefreshMessagesTimer.Stop();
			HasNewMessages = false;

			CoEx.SafeCall(OnChatEnded);
			OnChatEnded = null;

			CoEx.SafeCall(OnCloseChatComplete);
			OnCloseChatComplete = null;
		}

		[MonoPInvokeCallback(typeof(EndChatHandler))]
		static void OnEndChat()
		{
			Singleton<MessageService>.Instance.EndChat();
		}

		/// <summary>
		/// Any new-message notification with a sender raises MessagesReceivedEvent. Only when that
		/// sender's chat is open does it flag new messages and zero the poll timer's Time.
		/// </summary>
		public void Handle(DidReceiveNotificationEvent evt)
		{
			var notification = evt.Notification;

			var senderUserId = notification.SenderUserId;

			if(notification.NotificationType == MeldeVex.Common.Models.Notifications.NotificationType.MessageNew && senderUserId != null)
			{
				DomainEvents.Raise(new MessagesReceivedEvent(senderUserId.Value));

				if(IsChatOpened(senderUserId))
				{
					HasNewMessages = true;
					RefreshMessagesTimer.Time = 0;
				}
			}
		}
	}
}
