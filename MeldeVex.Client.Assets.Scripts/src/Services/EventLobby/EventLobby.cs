/*
 * Caches the server's event lobby layout of events and marquees, and schedules a timer for each
 * event that has not yet ended. Deep link use and a once-per-launch lobby prompt are gated on
 * achievement level, completed tutorial prompts and game configuration. The time the prompt was
 * last shown is kept in EventLobbyLocalInfo, read from the disk cache at construction and written
 * back after each display. Login and logout domain events both trigger a fresh fetch, so the
 * cached layout follows the current user.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.EventLobby;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.DeepLink;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Common.Constants;
using MeldeVex.Common.Models.Achievements;
using MeldeVex.Common.Models.Tournaments;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.EventLobby
{
	[ProtoContract]
	public class EventLobbyLocalInfo
	{
		public EventLobbyLocalInfo()
		{
			
		}
		
		/// <summary>
		/// The tag number identifies this field in stored protobuf data, so changing it would stop
		/// previously saved timestamps from being read back.
		/// </summary>
		[ProtoMember(1)]
		public DateTime LocalTimeLastPromptShown { get; set; }
	}
	
	public class EventLobbyService : Singleton<EventLobbyService>, TorneVik.Common.IDomainEventHandler, TorneVik.Common.IDomainEventHandler<UserLoggedOutEvent>, TorneVik.Common.IDomainEventHandler<UserLoggedInEvent>
	{
		/// <summary>
		/// Flagged obsolete as an error, so any direct call to this constructor fails to compile
		/// and callers must use the instance property.
		/// </summary>
		[Obsolete("Use instance property to access singleton", true)]
		public EventLobbyService()
		{
			// With nothing cached, the timestamp keeps its default DateTime value, so the first
			// prompt check sees a very long gap since the last prompt and passes the hours test.
			LocalData = DiskBasedCache.Get<EventLobbyLocalInfo>(WheelCacheKeys.EventLobbyLocalInfo) ?? new EventLobbyLocalInfo();
			DomainEvents.RegisterDomainEventHandler(this);
			
			EventTimers = new DateTimeMultitimerModel();
			EventTimers.TimerExpired += EventTimersHandler;
		}
		private DateTimeMultitimerModel EventTimers { get; set; }
		
		private EventsResponse _eventData;
		/// <summary>
		/// Setting this also restarts the timers. Only future end times are passed on: for events
		/// that ended yesterday and one ending in two hours, only the two-hour end time is timed.
		/// </summary>
		private EventsResponse EventData
		{
			get
			{
				return _eventData;
			}
			set
			{
				_eventData = value;
				
				var dates = new List<DateTime>();
				foreach(var evt in _eventData.Events)
				{
					if( evt.EndTime > DateTime.UtcNow )
					{
						dates.Add(evt.EndTime);
					}
				}
				
				EventTimers.Start(dates);
			}
		}
		private EventLobbyLocalInfo LocalData { get; set; }
		private bool HasCheckedPromptThisLaunch { get; set; }
		
		/// <summary>
		/// Reports 0 when nothing is loaded, whereas Events returns null in that case.
		/// </summary>
		public int EventCount
		{
			get
			{
				if( null == EventData || null == EventData.Events )
				{
					return 0;
				}
				
				return EventData.Events.Count;
			}
		}
		
		public int MarqueeCount
		{
			get
			{
				if( null == EventData || null == EventData.Marquees )
				{
					return 0;
				}
				
				return EventData.Marquees.Count;
			}
		}
		

		/// <summary>
		/// Inclusive test: with an unlock level of 10, a player at level 10 qualifies.
		/// </summary>
		public bool CanUseSocialDeepLinks
		{
			get
			{
				int lobbyUnlock = GameConfigurations.SocialChallenge.UnlockLevel;
				int level = AchievementService.Instance.AchievementData.Level;
				
				return level >= lobbyUnlock;
			}
		}
		
		public bool CanUseTournamentDeepLinks
		{
			get
			{
				int tournamentUnlock = GameConfigurations.Tournament.UnlockLevel;
				int level = AchievementService.Instance.AchievementData.Level;
				
				return level >= tournamentUnlock;
			}
		}
		
		/// <summary>
		/// Requires both the premium tournament tutorial prompt and the ordinary tournament level
		/// unlock.
		/// </summary>
		public bool CanUsePremiumTournamentDeepLinks
		{
			get
			{
				bool canPlayPremiumTournament = TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.PremiumTournament);
				bool canPlayTournaments = CanUseTournamentDeepLinks;
				
				return canPlayPremiumTournament && canPlayTournaments;
			}
		}
		
		public List<TorneVik.Common.EventModel> Events
		{
			get
			{
				if(null == EventData)
				{
					return null;
				}
				
				return EventData.Events;
			}
		}
		
		public List<TorneVik.Common.MarqueeModel> Marquees
		{
			get
			{
				if(null == EventData)
				{
					return null;
				}
				
				return EventData.Marquees;
			}
		}
		
		#region Periodic Refresh
		
		void EventTimersHandler (object sender, EventArgs args)
		{
		}
		
		#endregion
		
		/** Data Fetching **/
		
		public void PrecacheEventLobby()
		{
			// The result is discarded; the only lasting effect is that a successful fetch sets
			// EventData.
			FetchAllLobbyData(error =>
			                  {
				if( null != error || null == EventData )
				{
					return;
				}
			});
		}
		
		public Networking.WheelNetworkRequest FetchLobbyLayout(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High)
		{
			WheelNetworkRequest fetchLobbyLayout = WheelNetworkRequestFactory.EventLobbyLayout(response =>
			                                                                            {
				// On an error the previous layout is kept, so the counts and lists keep reporting
				// the old data.
				if( null == response.Error )
				{
					EventData = response.Data;
				}
				
				// The callback runs on success and failure alike and gets a null error on success.
				onComplete.SafeCall(response.Error);
			}, priority);
			WheelNetworkService.QueueNetworkRequest(fetchLobbyLayout);
			return fetchLobbyLayout;
		}
		
		public void FetchAllLobbyData(Action<Error> onComplete, NetworkRequestPriority priority = NetworkRequestPriority.High)
		{
			// Asks for a tournament state refresh before queuing the layout request.
			TournamentService.Instance.RefreshTournamentStateIfNeeded();
			
			FetchLobbyLayout(error =>
			                 {
				onComplete.SafeCall(error);
			});
		}	
		
		public void ValidateDeepLink(IEventlike evt, Action<bool> onComplete)
		{
			// Reset on every call so a fast play value from an earlier link does not carry over to
			// a non fast play one.
			this.DepartureMethod = DepartureMethod.Unknown;
			
			if( evt.IsFastPlayTournament() )
			{
				this.DepartureMethod = DepartureMethod.FastPlay;
			}
			
			DeepLinkService.Instance.ValidateDeepLink(evt.DeeplinkUrl(), onComplete);
		}
		
		public bool IsTournamentDeepLink(IEventlike evt)
		{
			return evt.IsPremiumTournament() || evt.IsTournament();
		}
		
		public DepartureMethod DepartureMethod;
		
		// Initial Prompt
		public bool IsEventLobbyUnlocked
		{
			get
			{
				return AchievementService.Instance.AchievementData.Level >= GameConfigurations.EventLobby.UnlockLevel;
			}
		}
		
		private bool ShouldShowEventLobbyPrompt()
		{
			// Any failed gate still marks the check as done, so a player who becomes eligible
			// later in the same launch is not prompted until the next launch.
			if( HasCheckedPromptThisLaunch      == true  ||
			   IsEventLobbyUnlocked             == false ||
			   !TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.OpenedEventLobby) ||
			   GameConfigurations.EventLobby.Enabled == false )
			{
				HasCheckedPromptThisLaunch = true;
				return false;
			}
			
			// Do the check.
			HasCheckedPromptThisLaunch = true;
			DateTime localTimeLastPromptShown = LocalData.LocalTimeLastPromptShown;
			
			TimeSpan sinceLastLaunch = DateTime.UtcNow - localTimeLastPromptShown;
			int hoursBetweenPrompts = GameConfigurations.EventLobby.HoursBetweenPromptDisplay;
			
			// Example: with 24 hours between prompts and the last prompt shown 30 hours ago, 30 >=
			// 24 and the prompt is shown.
			return sinceLastLaunch.TotalHours >= hoursBetweenPrompts;
		}
		
		public void DisplayEventLobbyPrompt(Action<bool> callback = null)
		{
			if( ShouldShowEventLobbyPrompt() )
			{
				// The time is recorded and saved when the alert is shown, whether or not the
				// player accepts.
				LocalData.LocalTimeLastPromptShown = DateTime.UtcNow;
				AlertModel model = new AlertModel(AlertType.Decision, "Event Lobby", "Check out what's happening in MeldeVex today.")
				{
					ViewResourceName = "iOSNotificationPrePromptAlertView"
				};				
				AlertService.Instance.AlertUser(model, response =>
				                                {
					if( response.ButtonTypePressed == AlertButtonType.Accept )
					{
						// They said sure
						GameManager.Instance.RequestState("EventLobby");
						AnalyticsService.Instance.TrackEventLobbyEnter(Path.PatPrompt);
					}

					// True means the alert was shown and answered; false means the prompt was not
					// shown at all.
					callback.SafeCall(true);
				});
				
				SaveInfo();	
			}
			else
			{
				callback.SafeCall(false);
			}
		}
		
		private void SaveInfo()
		{
			DiskBasedCache.Set(WheelCacheKeys.EventLobbyLocalInfo, LocalData);
		}
		
		/*
		 * Auto-prefetch the event lobby when a user logs in!
		 */
		
		public void Handle(UserLoggedInEvent evt)
		{
			PrecacheEventLobby();
		}
		
		public void Handle(UserLoggedOutEvent evt)
		{
			PrecacheEventLobby();
		}
	}
}
