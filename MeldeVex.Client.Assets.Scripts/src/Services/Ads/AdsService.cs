/*
 * Manages three kinds of ads on top of the platform ads manager: interstitials, incentivized
 * videos and the offer wall. It also runs the claim flow for offer wall rewards waiting in the
 * inbox. For each ad kind, a Load method sets a Loading flag and asks the platform for an ad, and
 * the load handlers clear that flag, set the Loaded flag and raise the matching public event. The
 * Show methods check Loaded, subscribe one-shot callbacks on AdsOneTimeEvents and ask the platform
 * to show the ad, and those callbacks clear Loaded again. Initialize must run before the
 * incentivized paths, since it creates the per-commodity daily counts they read and update. Ads
 * are off during a tutorial show, and diamond inventory changes can trigger a fresh video load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Ads;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using static MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels.AdInfo;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.PatSays;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Contexts.Show;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using InventoryItemUpdatedEvent = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryItemUpdatedEvent;
using MeldeVex.Client.Assets.Scripts.Services.Show;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Ads
{
	public partial class AdsService : Singleton<AdsService>, IDomainEventHandler, IDomainEventHandler<InventoryItemUpdatedEvent>
	{
		/// <summary>
		/// Marking the constructor obsolete with error set to true turns any direct construction in
		/// code into a compile error, so the singleton's instance property is the way in.
		/// </summary>
		[Obsolete("Use instance property to access singleton", true)]
		public AdsService()
		{
			DebugIsAdsEnabled = false;

			// The platform ads manager is initialized before the handlers are attached, and all
			// six load handlers are attached here, so every later load result updates the Loaded
			// and Loading properties below.
			Cymetec.CymetecPlatform.Instance.AdsManager.Init ();

			Cymetec.CymetecPlatform.Instance.AdsManager.OnInterstitialLoaded += this.InterstitialLoadedHandler;
			Cymetec.CymetecPlatform.Instance.AdsManager.OnInterstitialLoadFailed += this.InterstitialLoadFailedHandler;

			Cymetec.CymetecPlatform.Instance.AdsManager.OnIncentivizedLoaded += this.IncentivizedLoadedHandler;
			Cymetec.CymetecPlatform.Instance.AdsManager.OnIncentivizedLoadFailed += this.IncentivizedLoadFailedHandler;

			Cymetec.CymetecPlatform.Instance.AdsManager.OnOfferWallLoaded += this.OfferWallLoadedHandler;
			Cymetec.CymetecPlatform.Instance.AdsManager.OnOfferWallLoadFailed += this.OfferWallLoadFailedHandler;

			// Registers for inventory updates so Handle can react when the diamond count crosses
			// the video threshold.
			DomainEvents.RegisterDomainEventHandler<InventoryItemUpdatedEvent>(this);

			// Falls back to a fresh AdsLocalInfo when the disk cache holds nothing under the key.
			LocalAdsState = DiskBasedCache.Get<AdsLocalInfo>(WheelCacheKeys.AdsLocalInfo) ?? new AdsLocalInfo();
		}

		/// <summary>
		/// Each of these events carries true when a load succeeded and false when it failed, and
		/// they fire only while IsAdsEnabled holds.
		/// </summary>
		public event Action<bool> OnInterstitialLoaded;
		public event Action<bool> OnIncentivizedLoaded;
		public event Action<bool> OnOfferWallLoaded;

		public bool InterstitialLoaded { get; private set; }
		
		public bool IncentivizedLoaded { get; set; }
		
		public bool OfferWallLoaded { get; private set; }
		
		/// <summary>
		/// Loading flags block duplicate load requests between a Load call and its result handler,
		/// which is the only place they are cleared.
		/// </summary>
		bool InterstitialLoading { get; set; }

		bool IncentivizedLoading { get; set; }
		
		bool OfferWallLoading { get; set; }

		public bool DebugIsAdsEnabled { get; set; }
		
		public bool DebugBypassAdsServerEnabled { get; set; }
		
		AdsLocalInfo LocalAdsState { get; set; }

		/// <summary>
		/// Keyed by commodity, not placement, and a null value means the day's count has not been
		/// taken from the server configuration yet. The dictionary itself is null until Initialize
		/// runs, so the incentivized paths need Initialize first.
		/// </summary>
		Dictionary<IncentAdsCommodity, int?> LocalIncentAdsDailyCounts { get; set; }
		
		/// <summary>
		/// Passed as the zone to both the incentivized load call and the show call.
		/// </summary>
		static string ZoneID = "YOUR_AD_ZONE_ID";

		private RectTransform BannerAdRoot { get; set; }

		bool _bannerAdsEnabled;
		public bool BannerAdsEnabled
		{
			get
			{
				return _bannerAdsEnabled;
			}
			// Relies on BannerAdRoot, which Initialize assigns just before it first sets this
			// property. Turning the banner on passes 0.92 instead of 1 as the viewport's second
			// size value.
			set
			{
				_bannerAdsEnabled = value;
				BannerAdRoot.SafeSetActive (value);
				UIService.Instance.SetUIViewPortSize (1f, value ? 0.92f : 1f);
			}
		}

		public void Initialize()
		{
			// Configuration is refreshed only for a logged-in user.
			if(UserService.Instance.IsLoggedIn)
			{
				ConfigurationService.Instance.RefreshConfiguration(true);
			}

			// Every commodity in the enum gets an entry holding null, so later ContainsKey checks
			// succeed and InitLocalIncentAdsDailyCountIfNeeded can tell which counts still need
			// seeding.
			LocalIncentAdsDailyCounts = new Dictionary<IncentAdsCommodity, int?>();
			foreach (IncentAdsCommodity tracker in Enum.GetValues (typeof(IncentAdsCommodity))) {
				LocalIncentAdsDailyCounts.Add (tracker, null);
			}
			BannerAdRoot = AppManager.Instance.BannerAdRoot;
			BannerAdsEnabled = GameConfigurations.Ads.BannerAdEnabled;
		}
		
		public void SetInterstitialKeyWord(InterstitialAdShowLocation location)
		{
			// Nothing is sent during a tutorial show or for locations whose keyword is null.
			if (IsAdsEnabled) {
				Dictionary<string, string> keyword = GetInterstitialAdKeyWord (location);
				if (keyword != null) {
					Cymetec.CymetecPlatform.Instance.AdsManager.SetInterstitialKeywords (keyword);
				}
			}
		}

		public void LoadInterstitialAd(InterstitialAdShowLocation location)
		{
			WoFDebug.Log (string.Format ("[ADS] AdsService.LoadInterstitialAd(). InterstitialLoaded = {0}", InterstitialLoaded));
			// Returns early while an interstitial is already loaded or a request is in flight;
			// InterstitialLoaded is cleared only when a show ends or fails, or when a load fails.
			if(InterstitialLoaded || InterstitialLoading)
			{
				return;
			}

			if (!CanShowInterstitialAds (location)) {
				return;
			}
			
			// Users who are not on the free version never request interstitials, and neither do
			// tutorial shows.
			if (IsAdsEnabled && !IsAdsRemoved)
			{
				InterstitialLoading = true;
				Cymetec.CymetecPlatform.Instance.AdsManager.LoadInterstitial();
			}
		}
		
		public void ShowInterstitialAd(InterstitialAdShowLocation location, Action onShown = null, Action onFinished = null, Action onRemoveTap = null)
		{

			if(!CanShowInterstitialAds(location))
			{
				// Each refusal still calls onFinished, so callers continue their flow whether or
				// not an ad plays. The server switch can be overridden by
				// DebugBypassAdsServerEnabled.
				onFinished.SafeCall();
				return;
			}

			if(!IsAdsEnabled || IsAdsRemoved || (!GameConfigurations.Ads.ServerInterstitialAdsEnabled && !DebugBypassAdsServerEnabled) || !InterstitialLoaded)
			{
				onFinished.SafeCall();
				return;
			}
			
			// Music is stopped, not paused, and nothing in this method restarts it.
			AudioManager.Instance.StopAllMusic();
			
			AdsOneTimeEvents.Instance.ResetInterstitialEvents();
			
			// Shared by the failed and finished outcomes; it clears InterstitialLoaded so the next
			// LoadInterstitialAd call requests a new ad, but it does not request one itself.
			Action onHidden = () =>
			{
				InterstitialLoaded = false;
				onFinished.SafeCall();
			};
			AdsOneTimeEvents.Instance.OnInterstitialShown += onShown;
			AdsOneTimeEvents.Instance.OnInterstitialShowFailed += onHidden;
			AdsOneTimeEvents.Instance.OnInterstitialFinished += onHidden;
			AdsOneTimeEvents.Instance.OnRemoveAdsTapped += onRemoveTap;

			Cymetec.CymetecPlatform.Instance.AdsManager.ShowInterstitial();
		}
		
		public void LoadIncentivizedAd()
		{
			WoFDebug.Log (string.Format ("[ADS] AdsService.LoadIncentivizedAd(). IncentivizedLoaded = {0}, IsAdsEnabled = {1}", IncentivizedLoaded, IsAdsEnabled));
			if(IncentivizedLoaded || IncentivizedLoading)
			{
				return;
			}
			// Seeding runs before the IsAdsEnabled check, so daily counts are taken from the
			// configuration even during a tutorial show.
			InitLocalIncentAdsDailyCountIfNeeded ();
			if(IsAdsEnabled)
			{
				IncentivizedLoading = true;
				Cymetec.CymetecPlatform.Instance.AdsManager.LoadIncentivized(ZoneID);
			}
		}
		
		public void ShowIncentivizedVideo(Action onShown = null, Action<string> onShowFailed = null, Action onFinished = null)
		{

			// Unlike the interstitial path, IsAdsRemoved is not checked here, so users off the
			// free version still get videos.
			if(!IsAdsEnabled || !IncentivizedLoaded)
			{
				onFinished.SafeCall();
				return;
			}
			
			// With no connection the user sees an alert and onShowFailed runs once they dismiss it;
			// the audio listener is not paused.
			if (!NetworkService.HasNetworkConnectivity) {
				Singleton<AlertService>.Instance.AlertNetworkErrorTextOnly ("Could not connect to the internet. Please check your connection.", () => onShowFailed.SafeCall ("No network connectivity"));
				return;
			}
			
			// The listener is paused only once the video is about to show, and each of the two
			// handlers below resumes it and clears IncentivizedLoaded.
			AudioManager.Instance.PauseAudioListener();
			
			AdsOneTimeEvents.Instance.ResetIncentivizedEvents();
			
			AdsOneTimeEvents.Instance.OnIncentivizedShown += onShown;
			
			AdsOneTimeEvents.Instance.OnIncentivizedShowFailed += (msg) =>
			{
				AudioManager.Instance.ResumeAudioListener();
				IncentivizedLoaded = false;
				onShowFailed.SafeCall(msg);
			};
			AdsOneTimeEvents.Instance.OnIncentivizedFinished += () =>
			{
				AudioManager.Instance.ResumeAudioListener();
				IncentivizedLoaded = false;
				onFinished.SafeCall();
			};

			Cymetec.CymetecPlatform.Instance.AdsManager.ShowIncentivized(ZoneID);
		}
		
		public void StartIncentVideoAndRewardCommodity(AdLocation adLocation, IncentivizedVideoPlacement placement = IncentivizedVideoPlacement.unknown, Action onNotLoaded = null, Action<Error> onRewarded = null)
		{
			WoFDebug.Log ("[ADS]: StartIncentVideoAndRewardCommodity: called");
			// Without a loaded ad only onNotLoaded runs; no video is requested and nothing is
			// awarded.
			if(!IncentivizedLoaded)
			{
				onNotLoaded.SafeCall();
				return;
			}

			// After the video finishes, the reward summary is shown first. Only when it closes is
			// the inventory adjusted, the ad tracked and onRewarded called with the adjustment's
			// error. The prize is always the configured default currency and quantity, whatever
			// the placement.
			StartIncentVideo(() =>
			{
				var prize = new Prize(StoreConfigurations.IncentivizedAds.DefaultCurrencyName, StoreConfigurations.IncentivizedItem.DefaultQuantity);
				WoFDebug.Log (string.Format("[ADS]: StartIncentVideoAndRewardCommodity: onReward called, awarding {0} {1}", prize.Quantity, prize.CommodityKey));
				GameManager.Instance.ShowQuickRewardSummary(new List<Prize>() { prize }, Vector3.zero, () => {
					WoFDebug.Log ("[ADS]: StartIncentVideoAndRewardCommodity: ShowQuickRewardSummary(): done");
					Singleton<InventoryService>.Instance.AdjustInventory (prize.CommodityKey, prize.Quantity, LedgerEntryType.IncentivizedVideoWatched, ReferenceType.Offer, "Watch incentivized video", null,(Error error) => {
						WoFDebug.Log ("[ADS]: StartIncentVideoAndRewardCommodity: AdjustInventory done (" + error + ")");
						Singleton<AnalyticsService>.Instance.TrackIncentAd(adLocation, prize);
						onRewarded.SafeCall (error);
					});
				}, true, false);
			}, placement);
		}
		
		public void StartIncentVideo(Action onFinished, IncentivizedVideoPlacement placement = IncentivizedVideoPlacement.unknown)
		{
			// Captured by the closures below and set when the platform reports the video shown, so
			// onReward can log when a finish arrives without a prior show.
			bool shown = false;

			// A failed show only logs and requests another ad; the caller's onFinished is not
			// called.
			Action<string> onShowFailed = (msg) => {
				WoFDebug.Log ("[ADS] StartIncentVideo: onShowFailed: " + msg);
				LoadIncentivizedAd ();
			};

			Action onShown = () => {
				WoFDebug.Log("[ADS] StartIncentVideo: onShown");
				shown = true;
			};

			// This runs as the finished callback, and also on the early-exit path of
			// ShowIncentivizedVideo, so the daily count and onFinished can run without any
			// video playing.
			Action onReward = () => {
				var adsCommodity = GetAdsCommodityByPlacement (placement);
				if (LocalIncentAdsDailyCounts.ContainsKey (adsCommodity)) {
					// This is lifted int? addition: if the entry is still null, null + 1 stays
					// null, so the increment counts only after
					// InitLocalIncentAdsDailyCountIfNeeded has seeded it. Example: a seeded count
					// of 2 becomes 3 after this video.
					LocalIncentAdsDailyCounts [adsCommodity] = LocalIncentAdsDailyCounts [adsCommodity] + 1;
				}
				
				WoFDebug.Log("[ADS] StartIncentVideo: onRewarded");
				onFinished.SafeCall ();
				WoFDebug.Log("[ADS] StartIncentVideo: onFinished");
				if (!shown) {
					WoFDebug.LogError ("[ADS] ShowIncentivizedVideo::onFinished: no previous call to onShown, assuming error");
				}
				
				// A new ad is requested after every finish so the next video can be ready.
				LoadIncentivizedAd ();
			};

			ShowIncentivizedVideo(onShown, onShowFailed, onReward);
		}
		
		public void LoadOfferWall()
		{
			WoFDebug.Log (string.Format ("[ADS] AdsService.LoadOfferWall(). OfferWallLoaded = {0}", OfferWallLoaded));
			if(OfferWallLoaded || OfferWallLoading)
			{
				return;
			}

			if (IsAdsEnabled)
			{
				OfferWallLoading = true;
				Cymetec.CymetecPlatform.Instance.AdsManager.LoadOfferWall();
			}
		}
		
		public void ShowOfferWallWithPatPrompt(AdLocation location, Action onNotLoaded = null)
		{
			// Without a loaded wall only onNotLoaded runs; no indicator or prompt is shown.
			if(!OfferWallLoaded)
			{
				onNotLoaded.SafeCall();
				return;
			}
			
			// The indicator stays up until showPrompt or onError hides it. If ShowOfferWall exits
			// early for a tutorial show, showPrompt runs at once, so the thank-you prompt appears
			// even though no wall was shown.
			UIService.Instance.ShowActivityIndicator ("Loading", true, false);

			Action showPrompt = () =>
			{
				UIService.Instance.HideActivityIndicator();
				PatSaysViewController.ShowPatSays (PatAssetHelper.PatSpriteType.ThumbsUp, "Thank you for checking out our special offers. If you completed one, it may take a day to process. Some special offers take longer.");
			};

			Action onShown = () =>
			{
				AnalyticsService.Instance.TrackOfferWallAd(location, WallAdAction.OfferWallShown);
			};
			
			Action onError = () => {
				UIService.Instance.HideActivityIndicator();
			};
			
			ShowOfferWall(onShown, onError, showPrompt);
		}
		
		public void ShowOfferWall(Action onShown = null, Action onShowFailed = null, Action onFinished = null)
		{
			// As with the other Show methods, a skip calls onFinished rather than onShowFailed.
			if(!IsAdsEnabled || !OfferWallLoaded)
			{
				onFinished.SafeCall();
				return;
			}
			// With no connection, the generic network alert runs onShowFailed as its callback, and
			// the audio listener is not paused.
			if (!NetworkService.HasNetworkConnectivity) {
				Singleton<AlertService>.Instance.AlertGenericNetworkError (Errors.General.NetworkingError, onShowFailed);
				return;
			}
			
			AudioManager.Instance.PauseAudioListener();
			
			AdsOneTimeEvents.Instance.ResetOfferWallEvents();
			
			AdsOneTimeEvents.Instance.OnOfferWallShown += onShown;
			
			// Both outcomes clear OfferWallLoaded, resume audio, call back and then request a new
			// wall right away.
			AdsOneTimeEvents.Instance.OnOfferWallShowFailed += () =>
			{
				OfferWallLoaded = false;
				AudioManager.Instance.ResumeAudioListener();
				onShowFailed.SafeCall();
				LoadOfferWall();
			};
			AdsOneTimeEvents.Instance.OnOfferWallFinished += () =>
			{
				OfferWallLoaded = false;
				AudioManager.Instance.ResumeAudioListener();
				onFinished.SafeCall();
				LoadOfferWall();
			};

			Cymetec.CymetecPlatform.Instance.AdsManager.ShowOfferWall();
		}

		/// <summary>
		/// A commodity's local count is unknown (null) until this seeds it with the day's count
		/// the server configuration reports for one of its placements; counts already known are
		/// kept, so the videos watched since then still count toward the cap.
		/// </summary>
		private void InitLocalIncentAdsDailyCountIfNeeded ()
		{
			// Worldmap and store both map to Diamond, so the first of them in enum order seeds the
			// shared count and the second finds it already set.
			foreach (IncentivizedVideoPlacement placement in Enum.GetValues (typeof(IncentivizedVideoPlacement))) {
				var adsCommodity = GetAdsCommodityByPlacement (placement);
				if (LocalIncentAdsDailyCounts.ContainsKey (adsCommodity) && !LocalIncentAdsDailyCounts [adsCommodity].HasValue) {
					LocalIncentAdsDailyCounts [adsCommodity] = GetServerIncentAdsDailyCount (placement);
				}
			}
		}

		private int GetServerIncentAdsDailyCount (IncentivizedVideoPlacement placement)
		{
			return GameConfigurations.Ads.ServerIncentAdsCountByPlacement (placement, IncentAdsTrackerType.Daily);
		}

		private int GetServerIncentAdsDailyMaxCap (IncentivizedVideoPlacement placement)
		{
			return GameConfigurations.Ads.ServerIncentAdsCapByPlacement (placement, IncentAdsTrackerType.Daily);
		}

		/// <summary>
		/// Placements that share a commodity share one daily count and one cap check, e.g. worldmap
		/// and store both use Diamond; unknown and unlisted placements fall to Unkown.
		/// </summary>
		private IncentAdsCommodity GetAdsCommodityByPlacement(IncentivizedVideoPlacement placement) {
			switch (placement) {
			case IncentivizedVideoPlacement.hint:
				return IncentAdsCommodity.Hint;
			case IncentivizedVideoPlacement.worldmap:
				return IncentAdsCommodity.Diamond;
			case IncentivizedVideoPlacement.store:
				return IncentAdsCommodity.Diamond;
			case IncentivizedVideoPlacement.bronzebox:
				return IncentAdsCommodity.GiftBox;
			case IncentivizedVideoPlacement.ticket:
				return IncentAdsCommodity.Ticket;
			case IncentivizedVideoPlacement.unknown:
			default:
				return IncentAdsCommodity.Unkown;
			}
		}

		public bool IsIncentivizedVideoAvaliable {
			get {
				// Example: with a threshold of 500 and 500 diamonds, hitsDiamondCap is true, so
				// videos stay unavailable until the count drops to 499.
				var hitsDiamondCap = InventoryService.Instance.DiamondQuantity >= GameConfigurations.Ads.DisableVideoAdsDiamondThreshold;
				return !hitsDiamondCap && IncentivizedLoaded;
			}
		}

		public bool IsIncentivizedVideoAvaliableByPlacement (IncentivizedVideoPlacement placement) {
			// The debug bypass enables the placement even when the server configuration disables
			// it.
			var serverEnableValue = GameConfigurations.Ads.ServerIncentAdsEnableByPlacement (placement) || DebugBypassAdsServerEnabled;
			var adsCommodity = GetAdsCommodityByPlacement (placement);
			// An unseeded null count is read as 0. Example: a count of 3 with a daily cap of 3
			// makes hitsLocalCap true and the placement unavailable; with a cap of 5 it passes
			// this check.
			var localAdShownCount = LocalIncentAdsDailyCounts.ContainsKey (adsCommodity) && LocalIncentAdsDailyCounts[adsCommodity].HasValue ? LocalIncentAdsDailyCounts[adsCommodity].Value : 0;
			var serverAdDailyMaxCount = GetServerIncentAdsDailyMaxCap (placement);
			var hitsLocalCap = localAdShownCount >= serverAdDailyMaxCount;
			return IsIncentivizedVideoAvaliable && serverEnableValue && !hitsLocalCap;
		}

		private void SaveInfo()
		{
			// Writes LocalAdsState back under the same key the constructor reads.
			DiskBasedCache.Set(WheelCacheKeys.AdsLocalInfo, LocalAdsState);
		}
		
		bool IsAdsEnabled
		{
			get
			{
				// Ads default to on; only a current show marked as tutorial turns them off, and
				// with no current show they stay on.
				bool adsEnabled = true;
				ShowModel show = Singleton<ShowService>.Instance.CurrentShow;
				if(show != null)
				{
					adsEnabled = !show.IsTutorial;
				}
				return adsEnabled;
			}
		}

		bool IsAdsRemoved
		{
			get
			{
				// Anything other than the free version counts as ads removed.
				return !InventoryService.Instance.IsFreeVersion;
			}
		}

		bool CanShowInterstitialAds(InterstitialAdShowLocation location)
		{
			// Interstitial locations are opted in by configuration, and a location missing from
			// the list never loads or shows.
			return GameConfigurations.Ads.InterstitialAdShowLocations.Contains (location);
		}

		/// <summary>
		/// Only show-end locations send a placement keyword; the others return null and
		/// SetInterstitialKeyWord sends nothing. (The tossup location, keyword "tossup", is
		/// obsolete: the tossup round has been removed.)
		/// </summary>
		Dictionary<string, string> GetInterstitialAdKeyWord(InterstitialAdShowLocation location)
		{
			switch (location) {
			case InterstitialAdShowLocation.BonusRound:
			case InterstitialAdShowLocation.PerfectNumberOfBonusRoundsUsed:
			case InterstitialAdShowLocation.ShowFinals:
				return new Dictionary<string, string>() { { "placement", "showend" } };
			case InterstitialAdShowLocation.TossupProximity:
			case InterstitialAdShowLocation.ShowStart:
			default:
				return null;
			}
		}

		#region Ads Utils

		public void ShowNoAdsLoadedAlert (string alertText, string acceptButtonText, Action onAccept = null) {
			AlertModel alert = new AlertModel(AlertType.Decision, "NO ADS LOADED", alertText)
			{
				DisplayTitle = false,
				ViewResourceName = "NoAdsLoadedAlertView",
				AcceptButtonText = acceptButtonText
			};
			// Only the Accept button runs onAccept; any other response just closes the alert.
			Singleton<AlertService>.Instance.AlertUser(alert, (IAlertResponse response) =>
			{
				if (response.ButtonTypePressed == AlertButtonType.Accept)
				{
					onAccept.SafeCall ();
				}
			});
		}

		public void ShowNoAdsLoadedAlert () {
			// OfferWallLoaded is read when the alert is built, for its text and button, and read
			// again when Accept is pressed, so a wall that is gone by then is not shown.
			string alertText = OfferWallLoaded ? "Sorry, we don't have any videos for you at the moment, please check out these offers instead" : "Sorry, we don't have any videos for you at the moment";
			string acceptButtonText = OfferWallLoaded ? "SHOW OFFERS" : "CONTINUE";
			Action onAccept = () => 
			{
				if (OfferWallLoaded) {
					ShowOfferWallWithPatPrompt (AdLocation.Store);
				}
			};
			ShowNoAdsLoadedAlert (alertText, acceptButtonText, onAccept);
		}

		#endregion

		#region Event Handlers

		void InterstitialLoadedHandler()
		{
			// The flags and the event change only while IsAdsEnabled holds; the same rule applies
			// to every handler in this region.
			if (IsAdsEnabled)
			{
				InterstitialLoading = false;
				InterstitialLoaded = true;
				OnInterstitialLoaded.SafeCall(true);
			}
		}
		
		void InterstitialLoadFailedHandler(string reason)
		{
			WoFDebug.Log (string.Format ("[ADS] InterstitialLoadFailedHandler(): {0}", reason));
			if(IsAdsEnabled)
			{
				InterstitialLoading = false;
				InterstitialLoaded = false;
				OnInterstitialLoaded.SafeCall(false);
			}
		}
		
		void IncentivizedLoadedHandler()
		{
			if(IsAdsEnabled)
			{
				IncentivizedLoading = false;
				IncentivizedLoaded = true;
				OnIncentivizedLoaded.SafeCall(true);
			}
		}
		
		void IncentivizedLoadFailedHandler(string reason)
		{
			WoFDebug.Log (string.Format ("[ADS] IncentivizedLoadFailedHandler(): {0}", reason));
			if(IsAdsEnabled)
			{
				IncentivizedLoading = false;
				IncentivizedLoaded = false;
				OnIncentivizedLoaded.SafeCall(false);
			}
		}
		
		void OfferWallLoadedHandler()
		{
			if(IsAdsEnabled)
			{
				OfferWallLoading = false;
				OfferWallLoaded = true;
				OnOfferWallLoaded.SafeCall(true);
			}
		}
		
		void OfferWallLoadFailedHandler(string reason)
		{
			WoFDebug.Log (string.Format ("[ADS] OfferWallLoadFailedHandler(): {0}", reason));
			if(IsAdsEnabled)
			{
				OfferWallLoading = false;
				OfferWallLoaded = false;
				OnOfferWallLoaded.SafeCall(false);
			}
		}
		#endregion

		#region IDomainEventHandler

		/// <summary>
		/// Handles item count up/down events for monitoring diamonds user has
		/// If we cross the boundary where the number of diamonds the user has jumps to or from a value higher than the
		/// configured maximum, we reload the ad state to account for that.
		/// </summary>
		public void Handle(InventoryItemUpdatedEvent evt)
		{
			// Only the "Diamonds" key is watched. LoadIncentivizedAd returns at once when an ad is
			// already loaded or loading, so a crossing does not force a second request.
			if(evt.CommodityKey == "Diamonds")
			{
				int threshold = GameConfigurations.Ads.DisableVideoAdsDiamondThreshold;
				// Example: threshold 500, previous 520, current 480 crosses down and reloads the
				// video ad.
				int previous = evt.PreviousQuantity;
				int current = evt.InventoryItem.Count;
				if((previous >= threshold && current < threshold) ||
				   (previous < threshold && current >= threshold))
				{
					// We have gone from fewer diamonds than the threshold to more diamonds (or vice versa)
					LoadIncentivizedAd();
				}
			}
		}

		#endregion

		#region Reward Collection Handlers

		private List<RewardInboxEntryModel> GetOfferwallRewards (List<RewardInboxEntryModel> list)
		{
			// Returns null, not an empty list, for a null or empty inbox, and the caller checks
			// the result with IsNullOrEmpty.
			if (list.IsNullOrEmpty()) return null;

			return list.Where(reward => reward.ItemType == RewardInboxItemType.Offerwall).ToList();
		}

		private List<RewardModel> GetOfferwallRewardItems (List<RewardInboxEntryModel> list)
		{
			// Sums quantities per commodity across all entries. Example: entries holding 10
			// Diamonds, 5 Diamonds and 1 Hint give two items, Diamonds 15 and Hint 1.
			var items = list.SelectMany (item => item.Rewards);
			var groupByCommodity = items.GroupBy (item => item.CommodityKey);
			var totals = groupByCommodity.Select (group => new RewardModel () {
				CommodityKey = group.Key,
				Quantity = group.Sum (item => item.Quantity)
			});
			return totals.ToList ();
		}

		private List<Prize> GetOfferwallPrizes(List<RewardModel> list)
		{
			return list.Select (reward => new Prize (reward.CommodityKey, reward.Quantity)).ToList();
		}
		
		private string GetOfferwallRewardsMessage(List<RewardModel> list)
		{
			// Each piece is the quantity, a space, and the key as Pluralize returns it for that
			// quantity; the pieces are joined with a comma and a space.
			var strings = list.Select (reward => {
				var pluralizedKey = reward.CommodityKey.Pluralize(reward.Quantity);
				return string.Format ("{0} {1}", reward.Quantity, pluralizedKey);
			}).ToArray ();
			return string.Format ("You received {0} for the Offers you completed!", string.Join (", ", strings));
		}

		private void ClaimOfferwallRewards (List<RewardInboxEntryModel> list, Action<Error> onComplete) {
			// Each claim takes its own callback from the collector, and both branches of the claim
			// handler call it. The completion given to SetReady passes claimError on: null when no
			// claim failed, otherwise the error from whichever failing claim reported last.
			var callback = new CoEx.CallbackCollector ();
			Error claimError = null;
			foreach (var currentReward in list) {
				var onClaim = callback.AddCallback();
				// Only the last claim is sent at High priority, which flushes the batch; the rest go at Low.
				var priority = currentReward == list.Last() ? NetworkRequestPriority.High : NetworkRequestPriority.Low;
				InboxService.Instance.ClaimReward ((Error currentClaimError) => {
					if (currentClaimError != null) {
						claimError = currentClaimError;
						onClaim.SafeCall ();
					}
					else {
						// Only a successful claim is debited from the local inbox and tracked.
						InboxService.Instance.DebitInboxReward (currentReward.RewardId);
						AnalyticsService.Instance.TrackEventRewardClaim (currentReward);
						onClaim.SafeCall ();
					}
				}, currentReward.RewardId, priority);
			}
			callback.SetReady(() => {
				onComplete.SafeCall (claimError);
			});
		}

		public void ShowOfferwallRewardPrompt (Action<bool> onComplete)
		{
			var offerwallRewards = GetOfferwallRewards (InboxService.Instance.InboxItems);
			if (offerwallRewards.IsNullOrEmpty ()) {
				// This is the only path that reports false, when there is nothing to claim; every
				// other path reports true.
				onComplete.SafeCall (false);
			}
			else {

				// Display the rewards in a greedy alert
				var rewardItems = GetOfferwallRewardItems (offerwallRewards);
				// The message uses totals computed from the inbox before any claim is sent.
				var messageText = GetOfferwallRewardsMessage (rewardItems);
				AlertModel alertModel = new AlertModel (AlertType.Decision,
				                          string.Empty,
				                          messageText) {
                    ViewResourceName = "OfferwallRewardsAlertView",
					DisplayTitle = false,
					AcceptButtonText = "CLAIM!",
				};
				AlertService.Instance.AlertUser(alertModel, (IAlertResponse response) =>
				{
					// Rewards are claimed only on Accept; declining leaves them in the inbox and
					// still reports true.
					if (response.ButtonTypePressed == AlertButtonType.Accept) {
						
						// Claim the rewards from the server and display the reward summary when done
						UIService.Instance.ShowActivityIndicator("Claiming Your Rewards", true, false);
						ClaimOfferwallRewards (offerwallRewards, (Error claimError) => {
							UIService.Instance.HideActivityIndicator();
							if (claimError == null) {
								var prizes = GetOfferwallPrizes (rewardItems);
								GameManager.Instance.ShowQuickRewardSummary (prizes, Vector3.zero, () => {
									onComplete.SafeCall (true);
								}, false, false);
								// The inbox update is raised right after the summary is opened,
								// not after it closes.
								DomainEvents.Raise(new InboxDataUpdatedEvent());
							}
							else {
								// On any claim error the summary is skipped, and the generic
								// network alert runs onComplete when dismissed; claims that
								// succeeded have already been debited.
								Singleton<AlertService>.Instance.AlertGenericNetworkError(claimError, () => {
									onComplete.SafeCall (true);
								});
							}
						});
					} else {
						onComplete.SafeCall (true);
					}
				});
			}
		}
		#endregion
	}
}
