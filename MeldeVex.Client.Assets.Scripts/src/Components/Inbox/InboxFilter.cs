/*
 * Builds the rows of the inbox, one per entry: rewards, claimable gifts, gift requests, friend
 * requests, fast play results and promos. Each InboxFilterItem subclass wraps one data object. It
 * orders rows by a timestamp and judges identity by a key for its kind. It creates a matching view
 * controller whose events are wired to the callbacks in an InboxFilterConfig, and for rewards,
 * gifts and fast play it pushes its data into that controller in HandleLayout.
 * InboxEntryViewController passes its view's button events upward under its own event names.
 * InboxEntryView lays out either a reward or a fast play result. On a button press it disables the
 * button and raises an event whose completion delegate lays the row out again.
 */
using System;
using UnityEngine;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Social;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ShowRewardSummaryView;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
	/// <summary>
	/// Shared row view for reward and fast play entries. Each successful layout call fills one of
	/// Reward and FastPlay and sets the other to null, and the button handlers use that to tell
	/// which kind of row they belong to.
	/// </summary>
	public class InboxEntryView : View
	{

		[SerializeField] private UISprite _icon;
		[SerializeField] private CommodityUITextureAsset _commodityTexture;
		[SerializeField] private UILabel _title;
		[SerializeField] private UILabel _subtitle;
		[SerializeField] private UIButton _rewardClaimButton;
		[SerializeField] private UIButton _fastPlayRankButton;
		[SerializeField] private UIButton _fastPlayClaimButton;
        [SerializeField] private UIButton _fastPlayDismissButton;

		[SerializeField] private UISprite _pendingRewardIcon;
		[SerializeField] private UITexture _pendingRewardIconTexture;
		[SerializeField] private UISprite _pastRewardIcon;
		[SerializeField] private UITexture _pastRewardIconTexture;

		[SerializeField] private UILabel _fastPlayAnswer;
		[SerializeField] private UILabel _fastPlayTimeStamp;
		[SerializeField] private UILabel _pendingRewardQuantity;
		[SerializeField] private UILabel _pastRewardQuantity;
		[SerializeField] private UILabel _fastPlayRank;

		[SerializeField] private Transform _pastRewardParent;
		[SerializeField] private Transform _pendingRewardParent;
		[SerializeField] private Transform _fastPlayRewardParent;
		[SerializeField] private Transform _fastPlayClaimParent;
        [SerializeField] private Transform _fastPlayDismissParent;
		[SerializeField] private Transform _fastPlayInProgressParent;
        [SerializeField] private UITexture _pastRewardVanity;
        [SerializeField] private UITexture _pendingRewardVanity;

		internal event EventHandler<InboxEventArgs> ClaimButtonPressed;
		internal event EventHandler<InboxEventArgs> RankButtonPressed;
        internal event EventHandler<InboxEventArgs> DismissButtonPressed;

		private RewardInboxEntryModel Reward { get; set; }
		private FastPlayPlayerEntryDto FastPlay { get; set; }
		/// <summary>
		/// Kept from the last LayoutForFastPlay call so the rank button's completion can lay the
		/// row out again with the same claim or dismiss state.
		/// </summary>
		private bool _rewardAlreadyClaimed;

		public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

		/// <summary>
		/// Shows the first item of reward.Rewards only. With past true, the row shows the past
		/// reward group and no claim button; with past false, it shows the pending group with an
		/// active claim button.
		/// </summary>
		internal void LayoutForReward(RewardInboxEntryModel reward, bool past)
		{
			// A null reward asserts and returns, leaving the previous layout and models untouched.
			if (reward == null)
			{
				WoFDebug.Assert(false, "Trying to show a null reward in the inbox. Definitely a bug");
				return;
			}

			Reward = reward;
			// Clearing FastPlay makes the claim handler use the reward claim button's position and
			// makes completion callbacks lay the row out as a reward.
			FastPlay = null;

			_title.text = reward.Title;
			_fastPlayRewardParent.SafeDeactivate();

			// A null or empty reward list only logs an error; the title has already been set, but
			// the icons, quantities and buttons keep whatever state they had before.
			if (!reward.Rewards.IsNullOrEmpty())
			{
				var firstReward = reward.Rewards[0];
				var commodity = Singleton<InventoryService>.Instance.FindCommodity(firstReward.CommodityKey);

				if (past)
				{
					// Both icon variants are hidden first and then one is shown again: a GiftBox
					// loads its texture asynchronously, and any other commodity uses a sprite
					// named by IconName.
					_pastRewardIcon.SafeDeactivate();
					_pastRewardIconTexture.SafeDeactivate();
					if (commodity is GiftBox)
					{
						SetTextureFromGiftBox(_pastRewardIconTexture, commodity.Key);
					}
					else
					{
						_pastRewardIcon.SafeActivate();
						_pastRewardIcon.spriteName = commodity.IconName;
					}

					_pastRewardQuantity.text = firstReward.Quantity.ToString();
					_pastRewardParent.gameObject.SafeActivate();
					_pendingRewardParent.gameObject.SafeDeactivate();
				}
				else
				{
					_pendingRewardIcon.SafeDeactivate();
					_pendingRewardIconTexture.SafeDeactivate();
					if (commodity is GiftBox)
					{
						SetTextureFromGiftBox(_pendingRewardIconTexture, commodity.Key);
					}
					else
					{
						_pendingRewardIcon.SafeActivate();
						_pendingRewardIcon.spriteName = commodity.IconName;
					}

					_pendingRewardQuantity.text = firstReward.Quantity.ToString();
					_pendingRewardParent.gameObject.SafeActivate();
					_pastRewardParent.gameObject.SafeDeactivate();
				}

				_subtitle.SafeDeactivate();
				// The claim button is visible only for pending rewards, so a row laid out as past
				// cannot be claimed again from this view.
				_rewardClaimButton.SafeSetActive(!past);
				_rewardClaimButton.RegisterOnClickDelegateIfButtonNotNull(OnClaimButtonPressed);

				// Collectible and CraftingGacha commodities are drawn by the commodity texture
				// component in place of the plain icon sprite.
				if (commodity is Collectible || commodity is MeldeVex.Client.Assets.Scripts.Models.Commodities.CraftingGacha)
				{
					_icon.SafeDeactivate();				
					_commodityTexture.SafeActivate();
					_commodityTexture.Commodity = commodity;
				}
				else
				{
					_icon.SafeActivate();
					_commodityTexture.SafeDeactivate();
				}
			}
			else
			{
				WoFDebug.LogError("Server returned invalid or incomplete RewardInboxItem", null);
			}
		}

		/// <summary>
		/// The texture is activated at once, but mainTexture is only assigned when
		/// GiftBoxAssetHelper calls back. If the view is invalid or destroyed by then, the asset is
		/// dropped.
		/// </summary>
		private void SetTextureFromGiftBox(UITexture uiTexture, string giftBoxKey)
		{
			uiTexture.SafeActivate();
			GiftBoxAssetHelper.GetIcon(giftBoxKey, asset =>
			{
				if (this.IsInvalidOrDestroyed())
				{
					return;
				}

				uiTexture.mainTexture = asset;
			});
		}

		/// <summary>
		/// Chooses one of three states. A completed entry with prizes won and not yet claimed shows
		/// the claim button. Any other completed entry shows dismiss. An entry that is not
		/// completed shows the in-progress group. The rank button is enabled in every case.
		/// </summary>
		internal void LayoutForFastPlay(FastPlayPlayerEntryDto entry, bool rewardAlreadyClaimed)
		{
			if (entry == null)
			{
				WoFDebug.Assert(false, "Trying to show a null fast play result in the inbox. Definitely a bug");
				return;
			}

			Reward = null;
			FastPlay = entry;
			_rewardAlreadyClaimed = rewardAlreadyClaimed;

			_fastPlayRewardParent.SafeActivate();
			_pastRewardParent.SafeDeactivate();
            _pendingRewardParent.SafeDeactivate();

			_title.SafeSetText(FastPlay.Tier.TierName);
            _fastPlayAnswer.SafeSetText(FastPlay.PuzzleAnswer);

			// The stored date is converted to local time. "d" and "t" are the current culture's
			// short date and short time patterns, and the two are joined by four spaces.
			var dateDisplayed = entry.EntryDate.ToLocalTime();

			string timeStampString = string.Format("{0}    {1}", dateDisplayed.ToString("d"), dateDisplayed.ToString("t"));
			_fastPlayTimeStamp.SafeSetText(timeStampString);
			// For example, Rank 3 with NumEntries 120 displays "Rank 3/120".
			_fastPlayRank.text = string.Format("Rank {0}/{1}", entry.Rank, entry.NumEntries);

			if (entry.Status == FastPlayStatus.Completed)
			{
				if (!entry.RewardsWon.IsNullOrEmpty() && !rewardAlreadyClaimed)
				{
					_fastPlayClaimParent.SafeActivate();
					_fastPlayDismissParent.SafeDeactivate();
					_fastPlayInProgressParent.SafeDeactivate();
					_fastPlayClaimButton.SafeActivate();
					// This branch is reached only when rewardAlreadyClaimed is false, so this
					// always enables the button again, for instance after an earlier press
					// disabled it.
					_fastPlayClaimButton.isEnabled = !rewardAlreadyClaimed;
					_fastPlayClaimButton.RegisterOnClickDelegateIfButtonNotNull(OnClaimButtonPressed);
				}
				else
				{
                    _fastPlayDismissParent.SafeSetActive(true);
					_fastPlayClaimParent.SafeDeactivate();
                    _fastPlayClaimButton.SafeSetActive(false);
                    _fastPlayDismissButton.SafeSetActive(true);
                    _fastPlayDismissButton.isEnabled = true;
                    _fastPlayDismissButton.RegisterOnClickDelegateIfButtonNotNull(OnDismissButtonPressed);
				}
			}
			else
			{
				// Entry isn't over, don't show prizes
                _fastPlayDismissParent.SafeDeactivate();
				_fastPlayClaimParent.SafeDeactivate();
				_fastPlayInProgressParent.SafeActivate();
			}

			_fastPlayRankButton.SafeSetActive(true);
			_fastPlayRankButton.isEnabled = true;
            _fastPlayRankButton.RegisterOnClickDelegateIfButtonNotNull(OnRankButtonPressed);
		}

		/// <summary>
		/// Disables both claim buttons so a second press cannot raise the event twice. The button
		/// position sent with the event is chosen by which model the row shows. On completion, a
		/// reward row is laid out again as past. A fast play row's claim button stays disabled
		/// because the delegate does nothing for it.
		/// </summary>
		private void OnClaimButtonPressed()
		{
			_fastPlayClaimButton.isEnabled = false;
			_rewardClaimButton.isEnabled = false;

			var buttonSelfPosition = Reward == null ? _fastPlayClaimButton.transform.position : _rewardClaimButton.transform.position;

			ClaimButtonPressed.InvokeIfNotNull(this, new InboxEventArgs(Reward, FastPlay, buttonSelfPosition, delegate
			{
				if (Reward != null)
				{
					LayoutForReward(Reward, true);
				}
			}));
		}

		/// <summary>
		/// On completion, a reward row is laid out as past, and a fast play row is laid out again
		/// as claimed. That claimed layout replaces any claim button with the dismiss state.
		/// </summary>
		private void OnDismissButtonPressed()
		{
			_fastPlayDismissButton.isEnabled = false;

			DismissButtonPressed.InvokeIfNotNull(this, new InboxEventArgs(Reward, FastPlay, _fastPlayDismissButton.transform.position, delegate
			{
				if (Reward != null)
				{
					LayoutForReward(Reward, true);
				}
				else
				{
					LayoutForFastPlay(FastPlay, true);
				}
			}));
			
		}

		private void OnRankButtonPressed()
		{
			_fastPlayRankButton.isEnabled = false;

			// The rank button stays disabled until the completion callback relays out the entry.
			// That relayout is passed the last known claimed state, so a fast play entry keeps its
			// claim or dismiss state.
			RankButtonPressed.InvokeIfNotNull(this, new InboxEventArgs(Reward, FastPlay, _fastPlayRankButton.transform.position, delegate
			{
				LayoutForFastPlay(FastPlay, _rewardAlreadyClaimed);
			}));
		}
	}

	/// <summary>
	/// Relays InboxEntryView button events to listeners of its own events. Init must run before the
	/// FastPlay setter, because the setter reads RewardAlreadyClaimed.
	/// </summary>
	public class InboxEntryViewController : ViewController
	{
		internal event EventHandler<InboxEventArgs> RewardClaimed;
		internal event EventHandler<InboxEventArgs> LeaderboardRequested;
		internal event EventHandler<InboxEventArgs> EntryDismissed;

		private bool RewardAlreadyClaimed { get; set; }

		/// <summary>
		/// Setting Reward always lays the row out as pending (past false); the past layout comes
		/// only from the view's own completion callbacks.
		/// </summary>
		internal RewardInboxEntryModel Reward { set { GetView<InboxEntryView>().LayoutForReward(value, false); } }
		internal FastPlayPlayerEntryDto FastPlay { set { GetView<InboxEntryView>().LayoutForFastPlay(value, RewardAlreadyClaimed); } }

		internal void Init(bool rewardClaimed = false)
		{
			RewardAlreadyClaimed = rewardClaimed;
		}

		/// <summary>
		/// Subscribing here and unsubscribing in ViewWillDisappear keeps the handlers paired, so
		/// events are relayed only while the view is shown and handlers are not added twice across
		/// appear cycles.
		/// </summary>
		protected override void ViewDidAppear()
		{
			InboxEntryView view = GetView<InboxEntryView>();
			view.ClaimButtonPressed += ClaimButtonPressedHandler;
			view.RankButtonPressed += RankButtonPressedHandler;
            view.DismissButtonPressed += DismissButtonPressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			InboxEntryView view = GetView<InboxEntryView>();
			view.ClaimButtonPressed -= ClaimButtonPressedHandler;
			view.RankButtonPressed -= RankButtonPressedHandler;
            view.DismissButtonPressed -= DismissButtonPressedHandler;
		}

		private void ClaimButtonPressedHandler(object sender, InboxEventArgs args)
		{
			RewardClaimed.InvokeIfNotNull(this, args);
		}

		private void RankButtonPressedHandler(object sender, InboxEventArgs args)
		{
			LeaderboardRequested.InvokeIfNotNull(this, args);
		}

		private void DismissButtonPressedHandler(object sender, InboxEventArgs args)
		{
			EntryDismissed.InvokeIfNotNull(this, args);
		}
	}

	/// <summary>
	/// Callbacks that each created controller adds to its events. A null field adds nothing,
	/// because adding a null delegate to a C# event has no effect.
	/// </summary>
	public class InboxFilterConfig
	{
		public EventHandler<FriendRequestResponseEventArgs> PlayerRespondedToFriendRequest;
		public EventHandler<GiftRequestResponseEventArgs> PlayerRespondedToGiftRequest;
		public EventHandler<InboxEventArgs> RewardClaimed;
		public EventHandler<ClaimedGiftResponseEventArgs> GiftClaimed;
		public EventHandler<InboxEventArgs> LeaderboardRequested;
		public EventHandler<InboxPromoPressedArgs> PromoPressed;
		public EventHandler<InboxEventArgs> EntryDismissed;
	}

	/// <summary>
	/// One inbox row's data. Items sort by timestamp, and Equals identifies the same entry across
	/// refreshes by a key specific to each subclass.
	/// </summary>
	public abstract class InboxFilterItem : IComparable<InboxFilterItem>, IEquatable<InboxFilterItem>
	{
		/// <summary>
		/// Stays at DateTime.MinValue unless a subclass constructor assigns it; every subclass
		/// shown here does assign it.
		/// </summary>
		protected DateTime _timestamp = default(DateTime);

		public static InboxFilterItem CreateInboxFilterItem(RewardInboxEntryModel reward)
		{
			return new RewardInboxFilterItem(reward);
		}

		public static InboxFilterItem CreateInboxFilterItem(FriendRequest friendRequest)
		{
			return new FriendRequestInboxFilterItem(friendRequest);
		}

		public static InboxFilterItem CreateInboxFilterItem(FastPlayPlayerEntryDto fastplay)
		{
			return new FastPlayInboxFilterItem(fastplay);
		}

		/// <summary>
		/// The same DTO type is wrapped as a gift request when isGiftRequest is true, or as a
		/// claimable gift when it is false; the cast gives both branches of the conditional a
		/// common type.
		/// </summary>
		public static InboxFilterItem CreateInboxFilterItem(SocialGiftDto gift, bool isGiftRequest)
		{
			return isGiftRequest
				? new GiftRequestInboxFilterItem(gift)
				: (InboxFilterItem) new GiftInboxFilterItem(gift);
		}

		public static InboxFilterItem CreateInboxFilterItem(InboxService.InboxPromoConfig promoConfig)
		{
			return new PromoInboxFilterItem(promoConfig);
		}

		/// <summary>
		/// In every subclass, an item of a different subclass is never equal, even if the keys
		/// happen to match.
		/// </summary>
		public abstract bool Equals(InboxFilterItem item);
		public abstract ViewController CreateViewController(InboxFilterConfig config);
		public abstract void HandleLayout(ViewController controller);

		#region IComparable(of InboxEntry) Implementation
        /// <summary>
        /// Orders by timestamp, earliest first. other must not be null, since its field is read
        /// directly. Promo items, stamped DateTime.MaxValue, sort after all others.
        /// </summary>
        public int CompareTo(InboxFilterItem other)
        {
			return DateTime.Compare(_timestamp, other._timestamp);
		}
		#endregion

		/// <summary>
		/// True for every kind except promos, which override this to false.
		/// </summary>
		public virtual bool CountsAsContent
		{
			get { return true; }
		}

		#region Private RewardInboxFilterItem Class

		private class RewardInboxFilterItem : InboxFilterItem
		{
			private RewardInboxEntryModel Reward { get; set; }
			
			public RewardInboxFilterItem(RewardInboxEntryModel reward)
			{
				Reward = reward;
				_timestamp = reward.Created;
			}

			public override ViewController CreateViewController(InboxFilterConfig config)
			{
				// Init() with its default leaves RewardAlreadyClaimed false. Reward rows get claim
				// and dismiss callbacks but no leaderboard callback.
				InboxEntryViewController controller = ViewControllerExtensions.InstantiateUiViewController<InboxEntryViewController>(null, true);
				controller.Init();
				controller.RewardClaimed += config.RewardClaimed;
				controller.EntryDismissed += config.EntryDismissed;
				return controller;
			}

			public override bool Equals(InboxFilterItem item)
			{
				if (!(item is RewardInboxFilterItem))
				{
					return false;
				}
				var rewardEntry = (RewardInboxFilterItem)item;
				// Two reward items are the same entry when their RewardId values match.
				return rewardEntry != null && Reward.RewardId == rewardEntry.Reward.RewardId;
			}

			public override void HandleLayout(ViewController contoller)
			{
				var controller = (InboxEntryViewController) contoller;
				if (controller != null)
				{
					controller.Reward = Reward;
				}
			}
		}

		#endregion

		#region Private GiftInboxFilterItem Class

		private class GiftInboxFilterItem : InboxFilterItem
		{
            private SocialGiftDto Gift { get; set; }

            public GiftInboxFilterItem(SocialGiftDto gift)
            {
                Gift = gift;
                // Gifts are ordered by the time they were created.
                _timestamp = Gift.CreatedDateTime; 
            }

            public override ViewController CreateViewController(InboxFilterConfig config)
			{
				InboxClaimGiftEntryViewController controller = ViewControllerExtensions.InstantiateUiViewController<InboxClaimGiftEntryViewController>(null, true);
				controller.Init(Gift);
				controller.GiftClaimed += config.GiftClaimed;
				return controller;
			}

			public override bool Equals(InboxFilterItem item)
            {
				if (!(item is GiftInboxFilterItem))
				{
					return false;
				}
				var rewardEntry = (GiftInboxFilterItem)item;
				// Claimable gifts are identified by gift Id.
				return rewardEntry != null && Gift.Id == rewardEntry.Gift.Id;
			}

			public override void HandleLayout(ViewController contoller)
			{
				var controller = (InboxClaimGiftEntryViewController) contoller;
				if (controller != null)
				{
					controller.Gift = Gift;
				}
			}
		}

		#endregion

		#region Private FriendRequestInboxFilterItem Class

		private class FriendRequestInboxFilterItem : InboxFilterItem
		{
			private FriendRequest FriendRequest { get; set; }

            public FriendRequestInboxFilterItem(FriendRequest friendRequest)
	        {
				FriendRequest = friendRequest; 
                // Friend requests are ordered by their last update time, not by when they were
                // created.
                _timestamp = friendRequest.LastUpdateDateTime;
	        }

            public override ViewController CreateViewController(InboxFilterConfig config)
			{
				InboxFriendRequestEntryViewController controller = ViewControllerExtensions.InstantiateUiViewController<InboxFriendRequestEntryViewController>(null, true);
				controller.PlayerRespondedToFriendRequest += config.PlayerRespondedToFriendRequest;
				controller.Init(FriendRequest);
				return controller;
			}

			public override bool Equals(InboxFilterItem item)
			{
				if (!(item is FriendRequestInboxFilterItem))
				{
					return false;
				}
				var friendEntry = (FriendRequestInboxFilterItem) item;
				// Keyed by sender, so two requests from the same SenderUserId count as one entry.
				return friendEntry != null && FriendRequest.SenderUserId == friendEntry.FriendRequest.SenderUserId;
			}

            /// <summary>
            /// Nothing to push here; the friend request controller gets its data only through Init.
            /// </summary>
            public override void HandleLayout(ViewController contoller)
            {
                
            }
        }

		#endregion

		#region Private FastPlayInboxFilterItem Class

		private class FastPlayInboxFilterItem : InboxFilterItem
		{
			private FastPlayPlayerEntryDto FastPlay { get; set; }

			public FastPlayInboxFilterItem(FastPlayPlayerEntryDto fastPlay)
			{
				FastPlay = fastPlay;
				_timestamp = fastPlay.EntryDate;
			}

			public override ViewController CreateViewController(InboxFilterConfig config)
			{
				// When the entry won prizes, the claimed state is decided by whether InboxService
				// still holds a reward for it. An entry with no prizes stays false, and
				// LayoutForFastPlay then shows dismiss once it is completed.
				bool rewardAlreadyClaimed = false;

				// Check for prizes that were possibly claimed
				if (!EnumerableExtensions.IsNullOrEmpty<Prize>(FastPlay.RewardsWon))
				{
					var reward = Singleton<InboxService>.Instance.RewardForFastPlayItem(FastPlay);
					if (reward == null)
					{
						// Prizes were won, but not in the inbox.  Means they were already claimed
						rewardAlreadyClaimed = true;
					}
				}
				
                // Init runs before HandleLayout can set FastPlay, so the layout sees the claimed
                // state computed above.
                InboxEntryViewController controller = ViewControllerExtensions.InstantiateUiViewController<InboxEntryViewController>(null, true);
				controller.Init(rewardAlreadyClaimed);
				controller.RewardClaimed += config.RewardClaimed;
                controller.LeaderboardRequested += config.LeaderboardRequested;
				controller.EntryDismissed += config.EntryDismissed;
				return controller;
			}

			public override bool Equals(InboxFilterItem item)
			{
				if (!(item is FastPlayInboxFilterItem))
				{
					return false;
				}
				var fastPlayEntry = (FastPlayInboxFilterItem) item;
				// Fast play items are the same entry when they share a RoomId.
				return fastPlayEntry != null && FastPlay.RoomId == fastPlayEntry.FastPlay.RoomId;
			}

			public override void HandleLayout(ViewController contoller)
			{
				var controller = (InboxEntryViewController) contoller;
				if (controller != null)
				{
					controller.FastPlay = FastPlay;
				}
			}
		}

		#endregion

		#region Private GiftRequestInboxFilterItem Class

		private class GiftRequestInboxFilterItem : InboxFilterItem
		{
			private SocialGiftDto GiftRequest { get; set; }

            public GiftRequestInboxFilterItem(SocialGiftDto giftRequest)
            {
				GiftRequest = giftRequest; 
                _timestamp = giftRequest.CreatedDateTime;
            }

            public override ViewController CreateViewController(InboxFilterConfig config)
            {
	            InboxGiftRequestEntryViewController controller = ViewControllerExtensions.InstantiateUiViewController<InboxGiftRequestEntryViewController>(null, true);
                controller.PlayerRespondedToGiftRequest += config.PlayerRespondedToGiftRequest;
                controller.Init(GiftRequest);
	            return controller;
			}

			public override bool Equals(InboxFilterItem item)
			{
				if (!(item is GiftRequestInboxFilterItem))
				{
					return false;
				}
				var requestEntry = item as GiftRequestInboxFilterItem;
				return requestEntry != null && requestEntry.GiftRequest.Id == GiftRequest.Id;
			}

            /// <summary>
            /// Like friend requests, gift request rows receive their data only through Init.
            /// </summary>
            public override void HandleLayout(ViewController contoller)
            {
                
            }
		}

		#endregion

		#region Private PromoInboxFilterItem Class

		private class PromoInboxFilterItem : InboxFilterItem
		{
			private InboxService.InboxPromoConfig PromoConfig { get; set; }

			public PromoInboxFilterItem(InboxService.InboxPromoConfig config)
			{
				PromoConfig = config;
				// DateTime.MaxValue makes promos sort after every dated entry in ascending order.
				_timestamp = DateTime.MaxValue;
			}

			public override bool CountsAsContent
			{
				get { return false; }
			}

			public override bool Equals(InboxFilterItem item)
			{
				if (!(item is PromoInboxFilterItem))
				{
					return false;
				}
				var config = item as PromoInboxFilterItem;
				// Two promos are equal only when both TextureUrl and DeepLink match; either
				// differing makes them distinct.
				return config != null && config.PromoConfig.TextureUrl == PromoConfig.TextureUrl && config.PromoConfig.DeepLink == PromoConfig.DeepLink;
			}

			public override ViewController CreateViewController(InboxFilterConfig config)
			{
				InboxPromoEntryViewController controller = ViewControllerExtensions.InstantiateUiViewController<InboxPromoEntryViewController>(null, true);
				controller.ButtonPressed += config.PromoPressed;
				controller.Init(PromoConfig);
				return controller;
			}

			/// <summary>
			/// The promo controller receives its config in Init, so there is nothing to lay out
			/// afterwards.
			/// </summary>
			public override void HandleLayout(ViewController controller)
			{

			}
		}

		#endregion
	}
}
