/*
 * Wraps either a marquee or an event behind IEventlike, and each member reads from whichever of
 * the two fields was set. The kind checks all pass the deep link URL to DeepLinkService, except
 * IsWorldTour, which reads the tile type from the metadata key "wof_event".
 */
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Services.DeepLink;

namespace MeldeVex.Client.Assets.Scripts.Services.EventLobby
{
	// Wraps both marquees and events so we can handle them uniformly
	public class EventlikeFacade : IEventlike
	{
		private readonly MarqueeModel _marquee;
		private readonly EventModel _event;
		
		public EventlikeFacade(MarqueeModel marquee)
		{
			_marquee = marquee;
			_event = null;
		}
		
		public EventlikeFacade(EventModel evt)
		{
			_marquee = null;
			_event = evt;
		}
		
		#region IEventlike implementation

		public string TileType()
		{
			var meta = _marquee != null ? _marquee.GetMetadata() : _event.GetMetadata();
			// Returns null when the metadata is empty or has no "wof_event" key, so IsWorldTour
			// then gives false.
			if(meta.IsNullOrEmpty() || !meta.ContainsKey("wof_event"))
			{
				return null;
			}
			
			return (string)meta["wof_event"];
		}
		
		public string DeeplinkUrl()
		{
			return _marquee != null ? _marquee.DeepLinkUrl : _event.DeepLinkUrl;
		}
		
		public bool IsWorldTour()
		{
			return TileType() == "worldtour";
		}

		public bool IsWorldTourLeaderboards()
		{
			var deeplink = DeeplinkUrl();
			return DeepLinkService.Instance.IsWorldTourLeaderboardUri(deeplink);
		}
		
		public bool IsTournament()
		{
			var deeplink = DeeplinkUrl();
			return DeepLinkService.Instance.IsTournamentUri(deeplink);
		}
		
		public bool IsPremiumTournament()
		{
			var deepLink = DeeplinkUrl();
			return DeepLinkService.Instance.IsPremiumTournamentUri(deepLink);
		}

		public bool IsFastPlayTournament()
		{
			var deepLink = DeeplinkUrl();
			return DeepLinkService.Instance.IsFastPlayTournamentUri(deepLink);
		}
		
		public bool IsSocial ()
		{
			var deeplink = DeeplinkUrl();
			return DeepLinkService.Instance.IsSocialChallengeUri(deeplink);
		}

		#endregion
	}
}
