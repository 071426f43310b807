/*
 * Shows the player's inbox as a filterable, scrollable list of rows built from promos, friend
 * requests, gift requests, rewards, gifts and fast-play results, and lets the player claim, answer
 * or dismiss them. On transition-in it fetches from three services at once, copies their lists
 * into local properties, sorts each entry into per-filter lists, then lays out at most twenty
 * child view controllers for the active filter. Row callbacks remove the entry from the local list
 * and from every filter list, then top the table back up. Claim-all, filter cycling and leaving
 * for a leaderboard or deep link all share ActiveFilterType, the filter dictionary and
 * IsPrimedForDestruction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.DeepLink;
using MeldeVex.Client.Assets.Scripts.Services.EventLobby;
using MeldeVex.Client.Assets.Scripts.Services.Inbox;
using MeldeVex.Client.Assets.Scripts.Services.Rewards;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Enums;
using MeldeVex.Common.Extensions;
using MeldeVex.Common.Models.FastPlay;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Social;
using MeldeVex.Common.Models.Tutorial;
using TorneVik.Client.Services;
using TorneVik.Common;
using CallbackCollector = MeldeVex.Client.Assets.Scripts.Utilities.CoEx.CallbackCollector;

namespace MeldeVex.Client.Assets.Scripts.Components.Inbox
{
    /// <summary>
    /// Registers for domain events only between ViewDidAppear and ViewWillDisappear, so the two
    /// Handle methods run only while the inbox is visible.
    /// </summary>
    public class InboxViewController : ViewController, IDomainEventHandler, IDomainEventHandler<ViewTransitionHitMidpointEvent>, IDomainEventHandler<ChallengeGameStartedFromPlayerProfileEvent>
    {
        /// <summary>
        /// Caps how many row view controllers exist at once. Both the full layout and the top-up
        /// path stop at this count, so entries beyond it appear only as earlier ones are removed.
        /// </summary>
        private const int MaxInboxItems = 20;

        public InboxViewController()
        {
        }

        /// <summary>
        /// Read once when content loads: FastPlay opens the Results filter and anything else opens
        /// All. It is reset to Unknown straight after, so later reloads start on All.
        /// </summary>
        public DepartureMethod DepartureMethod { private get; set; }
        /// <summary>
        /// These five lists stay null until the first successful load, and InboxDataReady and
        /// UnreadItemCount depend on all five being set.
        /// </summary>
        private List<RewardInboxEntryModel> Rewards { get; set;  }
        private List<SocialGiftDto> Gifts { get; set;  }
        private List<FastPlayPlayerEntryDto> FastPlays { get; set; }
        private List<FriendRequest> FriendRequests { get; set; }
        private List<SocialGiftDto> GiftRequests { get; set; }
        /// <summary>
        /// Row controllers in display order, matching the head of the active filter list. It is
        /// null before the first layout and after a full reset.
        /// </summary>
        private List<ViewController> EntryVCs { get; set; }

        /// <summary>
        /// Collects the prizes from every claim in one claim-all press. It is reset at the start of
        /// each press, and gift and reward callbacks append to it before the summary is shown.
        /// </summary>
        private List<Prize> ClaimAllPrizes { get; set; }

        /// <summary>
        /// Stored by LayoutContent and run at end of frame by RefreshTableLayout, after the table
        /// has been laid out again.
        /// </summary>
        private Action LayoutCompletionHandler { get; set; }

        /// <summary>
        /// Set when the player leaves through a promo deep link or a leaderboard. While set,
        /// repeated taps are ignored, and the next transition midpoint hides the inbox screen.
        /// </summary>
        private bool IsPrimedForDestruction { get; set; }

        private InboxService.InboxFilterType ActiveFilterType { get; set; }

        /// <summary>
        /// Holds one list per filter type. The same InboxFilterItem instance sits in its own
        /// filter's list and in All, so every removal has to touch every list.
        /// </summary>
        private Dictionary<InboxService.InboxFilterType, List<InboxFilterItem>> FilteredInboxItems { get; set; }

        /// <summary>
        /// Before data arrives the title shows the service's count. Afterwards it is the sum of the
        /// five local lists: 2 rewards, 1 gift, 0 fast plays, 3 friend requests and 1 gift request
        /// give INBOX (7). Promos are never counted.
        /// </summary>
        private int UnreadItemCount
        {
            get
            {
                if (!InboxDataReady)
                {
                    return InboxService.Instance.ResultsCount;
                }
                else
                {
                    return Rewards.Count + Gifts.Count + FastPlays.Count + FriendRequests.Count + GiftRequests.Count;
                }
            }
        }

        private bool InboxDataReady
        {
            get { return (Rewards != null && Gifts != null && FastPlays != null && FriendRequests != null && GiftRequests != null); }
        }

        /// <summary>
        /// Needs InitFilters to have run. It fills a key for every enum value, so the lookup
        /// succeeds from ViewDidLoad onward.
        /// </summary>
        private List<InboxFilterItem> ActiveFilteredInboxItems
        {
            get { return FilteredInboxItems[ActiveFilterType]; }
        }

        private bool IsActiveInboxEmpty
        {
            get
            {
                // Only items whose CountsAsContent is true keep the empty message hidden, so a
                // list holding only non-content items still counts as empty.
                bool hasContent = ActiveFilteredInboxItems != null && ActiveFilteredInboxItems.Any(i => i.CountsAsContent);
                return !hasContent;
            }
        }

        public override NavigationContentType NavigationContentType
        {
            get { return NavigationContentType.ClaimControl; }
        }

        /// <summary>
        /// The header shows only the currency counters, with the ticket and diamond buttons
        /// disabled while the inbox is open.
        /// </summary>
        public override NavigationHeaderStateRequest GetHeaderStateRequest()
        {
            HeaderConfig config = HeaderConfig.OnlyCurrencies();
            config.DisableButtons(ButtonType.Tickets, ButtonType.Diamonds);
            return new NavigationHeaderStateRequest(config, true);
        }

        protected override void ViewDidLoad()
        {
            // The same depth is used for the panel and recorded as BasePanelDepth.
            var depth = UISettings.BaseDepths.InboxDepths.InboxPanelDepth;
            AddViewControllerPanel(depth, true);
            BasePanelDepth = depth;

            UIWidget helpContainer = this.GetView<InboxView>().HelpButtonSpawnContainer;
            // Spawns the help button inside the view's container and sets it up with the inbox
            // help id.
            this.InstantiateChildUiViewController<HelpButtonViewController>(helpContainer.transform).Setup(HelpShiftSettings.InboxId, helpContainer);

            // The filter lists exist from load onward, so the empty check and
            // ActiveFilteredInboxItems work before any data arrives.
            InitFilters();
        }

        private void InitFilters()
        {
            FilteredInboxItems = new Dictionary<InboxService.InboxFilterType, List<InboxFilterItem>>();
            // Enum.GetValues covers every filter type, so a new enum value gets its own list here
            // without further changes.
            foreach (InboxService.InboxFilterType filterType in Enum.GetValues(typeof(InboxService.InboxFilterType)))
            {
                FilteredInboxItems[filterType] = new List<InboxFilterItem>();
            }
        }

        protected override void ViewWillAppear()
        {
            InboxView view = this.GetView<InboxView>();
            view.Init();
            view.RefreshTableLayout();
            view.FadeInContent(true);
            // The title uses whatever count is known now, which is InboxService's ResultsCount
            // until data has loaded.
            view.TitleText = string.Format("INBOX ({0})", UnreadItemCount);
        }

        protected override void ViewDidAppear()
        {
            // Every subscription made here is undone in ViewWillDisappear. Keep the two lists
            // matched, or a re-shown inbox will get each button press twice.
            DomainEvents.RegisterDomainEventHandler(this);
            var view = this.GetView<InboxView>();
            view.BackButtonPressed += BackButtonPressedHandler;
            view.FilterInboxButtonPressed += FilterButtonPressedHandler;
            view.ClaimAllButtonPressed += ClaimAllButtonPressedHandler;
            // Resets to All each time the view appears. ReloadContent may then switch to Results
            // if DepartureMethod asks for it.
            ActiveFilterType = InboxService.InboxFilterType.All;
            view.FilterText = UISettings.SocialSuite.InboxFilterNames[(int) ActiveFilterType];
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler(this);
            var view = this.GetView<InboxView>();
            view.BackButtonPressed -= BackButtonPressedHandler;
            view.FilterInboxButtonPressed -= FilterButtonPressedHandler;
            view.ClaimAllButtonPressed -= ClaimAllButtonPressedHandler;
        }

        protected override void ViewTransitionInDidFinish()
        {
            // The empty text is set here from the lists as they stand, but ReloadContent at once
            // hides the indicator and fades the content out until loading finishes.
            RefreshEmptyIndicator();
            ReloadContent();
        }

        /// <summary>
        /// Hides the rows and the empty message while a load is in progress.
        /// </summary>
        private void ContentLoadDidStart()
        {
            var view = this.GetView<InboxView>();
            view.FadeInContent(false);
            view.ShowEmptyIndicator(false);
        }

        /// <summary>
        /// Fades content in or out and refreshes the title count, so the title reflects removals
        /// made since the last update.
        /// </summary>
        private void FadeInContent(bool fadeIn)
        {
            var view = this.GetView<InboxView>();
            view.FadeInContent(fadeIn);
            view.TitleText = string.Format("INBOX ({0})", UnreadItemCount);
        }

        private void ReloadContent()
        {
            ContentLoadDidStart();
            UIService.Instance.ShowActivityIndicator("Loading your inbox");

            // The collector hands out one callback per request and calls the SetReady handler
            // after all three have reported.
            CallbackCollector collector = new CallbackCollector();
            InboxService.Instance.FetchAllInboxData(collector.AddNetworkCallback(), NetworkRequestPriority.High);
            GiftingService.Instance.RefreshData(collector.AddNetworkCallback());
            FriendsService.Instance.RefreshData(collector.AddNetworkCallback());

            collector.SetReady(error =>
            {
                if (this.IsInvalidOrDestroyed())
                {
                    //If VC has been destroyed (by navigating away) while waiting for inbox data, hide activity indicator and return
                    UIService.Instance.HideActivityIndicator();
                    return;
                }

                List<RewardInboxEntryModel> inboxItems = InboxService.Instance.InboxItems;
                List<FastPlayPlayerEntryDto> fastplayItems = InboxService.Instance.FastPlays;

                // Only the inbox and fast-play data are checked for null here. The friend and gift
                // lists are taken from their services as they are.
                if (error != null || inboxItems == null || fastplayItems == null)
                {
                    //Loading failed. Cleanup UI state and show a network error
                    UIService.Instance.HideActivityIndicator();

                    if (this.IsInvalidOrDestroyed())
                    {
                        //Also could have been destroyed before the activity indicator could have been hidden
                        return;
                    }

                    // The alert's dismiss action closes the store only if the store is open.
                    AlertService.Instance.AlertGenericNetworkError(error, () =>
                    {
                        if (UIService.Instance.IsStoreOpen)
                        {
                            UIService.Instance.CloseStore();
                        }
                    });

                    return;
                }

                // Local lists and filters are rebuilt only after a successful load, so a failed
                // load leaves the previous state in place.
                ResetData();

                // Opening after a fast-play departure lands on Results; any other departure method
                // lands on All.
                var appliedFilter = DepartureMethod == DepartureMethod.FastPlay ? InboxService.InboxFilterType.Results : InboxService.InboxFilterType.All;
                DepartureMethod = DepartureMethod.Unknown;
                // The activity indicator stays up until the first layout's end-of-frame callback
                // runs, which covers the time spent creating rows.
                ApplyFilter(appliedFilter, () =>
                {
                    UIService.Instance.HideActivityIndicator();
                });
            });
        }

        /// <summary>
        /// With clearList true, all rows are destroyed and rebuilt from the filter list. With
        /// false, existing rows are kept and only rows after the last shown index are appended,
        /// which is the path used after a single entry is removed.
        /// </summary>
        private void LayoutContent(bool clearList, Action onComplete)
        {
            LayoutCompletionHandler = onComplete;

            // The scroll view is reset in both modes.
            ResetTableContent(clearList);
            if (clearList)
            {
                LayoutRows();
            }
            else
            {
                AddNewVCsFromFilter();
            }

            RefreshLayout();
        }

        private void RefreshLayout()
        {
            // The empty indicator updates at once; the table relayout is deferred to end of frame.
            RefreshEmptyIndicator();
            RefreshTableLayout();
        }

        private void RefreshEmptyIndicator()
        {
            InboxView view = this.GetView<InboxView>();
            // Any filter type not listed here keeps the previous EmptyText.
            switch (ActiveFilterType)
            {
                case InboxService.InboxFilterType.All:
                    view.EmptyText = "Play tournaments and make friends to receive items!";
                    break;
                case InboxService.InboxFilterType.Gifts:
                    // The Gifts text depends on whether the daily gift limit has been reached, and
                    // that is checked each time this runs.
                    view.EmptyText = GiftingService.Instance.IsGiftDailyMaximumReached() ? "Daily maximum gifts reached!" : "Send gifts to friends and receive gifts back!";
                    break;
                case InboxService.InboxFilterType.Requests:
                    view.EmptyText = "All requests fulfilled!";
                    break;
                case InboxService.InboxFilterType.Results:
                    view.EmptyText = "Play Tournament and Fast Play games to see results!";
                    break;
            }

            view.ShowEmptyIndicator(IsActiveInboxEmpty);
        }

        private void ResetData()
        {
            // Replaces all five lists from the services, then rebuilds every filter list from
            // scratch.
            Rewards = InboxService.Instance.InboxItems;
            FastPlays = InboxService.Instance.FastPlays;
            FriendRequests = FriendsService.Instance.FriendRequests;
            GiftRequests = GiftingService.Instance.GiftRequests;
            Gifts = GiftingService.Instance.Gifts;

            // InitFilters drops the old lists so that entries from an earlier load can't linger.
            InitFilters();

            ConstructFilters();
            ConfigureClaimAllButton();
        }

        private void ResetTableContent(bool removeVCs = true)
        {
            var view = this.GetView<InboxView>();
            if (removeVCs && EntryVCs != null)
            {
                RemoveChildren(EntryVCs);
                EntryVCs = null;
            }
            view.ResetScrollView();
        }

        /// <summary>
        /// Each entry becomes one InboxFilterItem, added to its own filter and to All. Promos go
        /// into All only.
        /// </summary>
        private void ConstructFilters()
        {
            //Create inbox filter item for promos
            if(InboxService.Instance.InboxPromoConfigs != null)
            {
                foreach(var promo in InboxService.Instance.InboxPromoConfigs)
                {
                    InboxFilterItem filterItem = InboxFilterItem.CreateInboxFilterItem(promo);
                    FilteredInboxItems[InboxService.InboxFilterType.All].Add(filterItem);
                }
            }
            
            if (FriendRequests != null)
            {
                foreach (FriendRequest request in FriendRequests)
                {
                    InboxFilterItem filterItem = InboxFilterItem.CreateInboxFilterItem(request);
                    FilteredInboxItems[InboxService.InboxFilterType.Requests].Add(filterItem);
                    FilteredInboxItems[InboxService.InboxFilterType.All].Add(filterItem);
                }
            }

            if (GiftRequests != null)
            {
                foreach (SocialGiftDto request in GiftRequests)
                {
                    InboxFilterItem filterItem = InboxFilterItem.CreateInboxFilterItem(request, isGiftRequest: true);
                    FilteredInboxItems[InboxService.InboxFilterType.Requests].Add(filterItem);
                    FilteredInboxItems[InboxService.InboxFilterType.All].Add(filterItem);
                }
            }

            if (Rewards != null)
            {
                foreach (RewardInboxEntryModel reward in Rewards)
                {
                    InboxFilterItem filterItem = InboxFilterItem.CreateInboxFilterItem(reward);
                    FilteredInboxItems[InboxService.InboxFilterType.Results].Add(filterItem);
                    FilteredInboxItems[InboxService.InboxFilterType.All].Add(filterItem);
                }
            }

            if (Gifts != null)
            {
                foreach (SocialGiftDto gift in Gifts)
                {
                    InboxFilterItem filterItem = InboxFilterItem.CreateInboxFilterItem(gift, isGiftRequest: false);
                    FilteredInboxItems[InboxService.InboxFilterType.Gifts].Add(filterItem);
                    FilteredInboxItems[InboxService.InboxFilterType.All].Add(filterItem);
                }
            }

            if (FastPlays != null)
            {
                foreach (FastPlayPlayerEntryDto entry in FastPlays)
                {
                    InboxFilterItem filterItem = InboxFilterItem.CreateInboxFilterItem(entry);
                    FilteredInboxItems[InboxService.InboxFilterType.Results].Add(filterItem);
                    FilteredInboxItems[InboxService.InboxFilterType.All].Add(filterItem);
                }
            }
            foreach (InboxService.InboxFilterType filterType in Enum.GetValues(typeof(InboxService.InboxFilterType)))
            {
                // Sorting by b.CompareTo(a) reverses InboxFilterItem's natural order, so the item
                // that compares highest comes first.
                FilteredInboxItems[filterType].Sort((a, b) => b.CompareTo(a));
            }
        }

        private void LayoutRows()
        {
            var view = this.GetView<InboxView>();
            EntryVCs = new List<ViewController>();
            InboxFilterConfig inboxFilterConfig = CreateInboxFilterConfig();
            foreach (InboxFilterItem inboxFilter in FilteredInboxItems[ActiveFilterType])
            {
                CreateInboxItem(inboxFilter, view.TableContents, inboxFilterConfig);
                // The check follows the add, so exactly MaxInboxItems rows are made when the
                // filter holds more. With 35 items, for example, the loop stops after the
                // twentieth.
                if (EntryVCs.Count >= MaxInboxItems)
                {
                    break;
                }
            }
        }

        private void CreateInboxItem(InboxFilterItem inboxFilter, Transform tableContents, InboxFilterConfig inboxFilterConfig)
        {
            // The filter item chooses which row controller to create and wires the config's
            // callbacks into it. HandleLayout runs only after the row is attached to the table.
            ViewController viewController = inboxFilter.CreateViewController(inboxFilterConfig);
            EntryVCs.Add(viewController);
            AddChild(viewController, tableContents);
            inboxFilter.HandleLayout(viewController);
        }

        private void AddNewVCsFromFilter()
        {
            // Does nothing before a full layout has created EntryVCs, or when twenty rows are
            // already shown.
            if (EntryVCs != null && EntryVCs.Count < MaxInboxItems)
            {
                var view = this.GetView<InboxView>();
                InboxFilterConfig inboxFilterConfig = CreateInboxFilterConfig();
                // Suppose 19 rows remain after a removal and the filter list now holds 24 items.
                // Then max is min(20, 24) = 20, so only index 19, the first item not yet shown, is
                // added. This depends on removed entries leaving the filter list first, so that
                // row order and list order line up.
                int max = Math.Min(MaxInboxItems, FilteredInboxItems[ActiveFilterType].Count);
                for (var i = EntryVCs.Count; i < max; i++)
                {
                    InboxFilterItem inboxFilter = FilteredInboxItems[ActiveFilterType][i];
                    CreateInboxItem(inboxFilter, view.TableContents, inboxFilterConfig);
                }
            }
        }

        private InboxFilterConfig CreateInboxFilterConfig()
        {
            // Every row gets the same handlers. The handlers treat their sender as that row's view
            // controller when removing it.
            return new InboxFilterConfig()
            {
                LeaderboardRequested = LeaderboardRequestedHandler,
                PlayerRespondedToFriendRequest = FriendRequestConsumedHandler,
                GiftClaimed = GiftClaimedHandler,
                RewardClaimed = RewardClaimedHandler,
                PlayerRespondedToGiftRequest = GiftRequestConsumedHandler,
                PromoPressed = PromoPressedHandler,
                EntryDismissed = RewardDismissedHandler
            };
        }

        private void CheckAndShowGiftSentTutorialMessage()
        {
            // Shown only once, because the prompt is marked complete right after it is displayed.
            if (!TutorialService.Instance.HasCompletedPrompt(TutorialPrompt.GiftSentAfterClaim))
            {
                TutorialService.Instance.ShowPrompt("Tut_GiftSentAfterClaim");
                TutorialService.Instance.CompletePrompt(TutorialPrompt.GiftSentAfterClaim);
            }
        }

        private void RefreshTableLayout()
        {
            // Deferred to end of frame so the table measures rows added this frame. The guard
            // covers the controller being destroyed in the meantime.
            GameManager.Instance.DeferToEndOfFrame(() =>
            {
                if (this.IsInvalidOrDestroyed())
                {
                    return;
                }
                var view = this.GetView<InboxView>();
                if (view != null)
                {
                    view.RefreshTableLayout();
                    // LayoutCompletionHandler is read when the deferred action runs, so it calls
                    // whichever handler the latest LayoutContent stored.
                    LayoutCompletionHandler.SafeCall();
                }
            });
        }

        private void FriendRequestConsumedHandler(object sender, FriendRequestResponseEventArgs requestResponseEventArgs)
        {
            var view = sender as ViewController;
            // The row is removed before the data, so the top-up in LayoutContent sees the shorter
            // EntryVCs.
            EntryVCs.Remove(view);
            RemoveChild(view);

            // Every request from the same sender leaves the local list. The filter lists are
            // matched by Equals against a freshly built item.
            FriendRequests.RemoveAll(request => request.SenderUserId == requestResponseEventArgs.FriendRequest.SenderUserId);
            RemoveFromFilters(InboxFilterItem.CreateInboxFilterItem(requestResponseEventArgs.FriendRequest));
            LayoutContent(clearList: false, onComplete: () => { FadeInContent(true); });
        }

        private void GiftRequestConsumedHandler(object sender, GiftRequestResponseEventArgs eventArgs)
        {
            var view = sender as ViewController;
            EntryVCs.Remove(view);
            RemoveChild(view);

            // Gift requests are matched by Id, both in the local list and, through a new filter
            // item, in the filter lists.
            GiftRequests.RemoveAll(item => item.Id == eventArgs.GiftRequest.Id);
            RemoveFromFilters(InboxFilterItem.CreateInboxFilterItem(eventArgs.GiftRequest, isGiftRequest: true));
            LayoutContent(clearList: false, onComplete: () => { FadeInContent(true); });
        }

        private void RewardClaimedHandler(object sender, InboxEventArgs args)
        {
            // Local state changes only after the claim finishes, and the caller's own animation
            // completion runs first.
            InboxHelper.ClaimReward(args.InboxItem, args.FastPlayItem, args.RewardSpawnPoint, () =>
            {
                args.RewardAnimationComplete.SafeCall();

                var view = sender as ViewController;
                // A regular reward is removed here. A fast-play result instead goes to
                // DismissReward, which marks it seen before removing it.
                if (args.InboxItem != null)
                {
                    RemoveFromFilters(InboxFilterItem.CreateInboxFilterItem(args.InboxItem));
                    Rewards.RemoveAll(item => item.RewardId == args.InboxItem.RewardId);

                    EntryVCs.Remove(view);
                    RemoveChild(view);

                    ConfigureClaimAllButton();
                    LayoutContent(clearList: false, onComplete: () => { FadeInContent(true); });
                }
                else if (args.FastPlayItem != null)
                {
                    DismissReward(view, args.InboxItem, args.FastPlayItem);
                }
            });
        }

        private void GiftClaimedHandler(object sender, ClaimedGiftResponseEventArgs args)
        {
            // A null response gives null adjustments, which GetClaimedGiftPrizes turns into an
            // empty prize list, so the summary is skipped.
            List<LineItemAdjustmentDto> adjustments = args.OpenGiftsResponse != null ? args.OpenGiftsResponse.Adjustments : null;
            // The prize summary plays while the row is removed below, and the tutorial prompt
            // waits until the summary finishes.
            ShowClaimedGifts(adjustments, args.GiftSpawnPoint, onComplete: () => { CheckAndShowGiftSentTutorialMessage(); });

            var view = sender as ViewController;
            EntryVCs.Remove(view);
            RemoveChild(view);

            Gifts.RemoveAll(item => item.Id == args.Gift.Id);
            RemoveFromFilters(InboxFilterItem.CreateInboxFilterItem(args.Gift, isGiftRequest: false));
            ConfigureClaimAllButton();
            LayoutContent(clearList: false, onComplete: () => { FadeInContent(true); });
        }

        private void RewardDismissedHandler(object sender, InboxEventArgs args)
        {
            var view = sender as ViewController;
            DismissReward(view, args.InboxItem, args.FastPlayItem);
        }

        private void DismissReward(ViewController senderVC, RewardInboxEntryModel inboxItem,
            FastPlayPlayerEntryDto fastPlayItem)
        {
            UIService.Instance.ShowActivityIndicator(String.Empty, true, false);
            // The row and its data are removed only in this callback, after the entry has been
            // marked seen.
            InboxHelper.MarkRewardAsSeen(inboxItem, fastPlayItem, () =>
            {
                UIService.Instance.HideActivityIndicator();

                EntryVCs.Remove(senderVC);
                RemoveChild(senderVC);
                // A non-null inboxItem is removed by RewardId. Otherwise the fast-play entry is
                // removed by RoomId.
                if (inboxItem != null)
                {
                    RemoveFromFilters(InboxFilterItem.CreateInboxFilterItem(inboxItem));
                    Rewards.RemoveAll(item => item.RewardId == inboxItem.RewardId);
                }
                else
                {
                    RemoveFromFilters(InboxFilterItem.CreateInboxFilterItem(fastPlayItem));
                    FastPlays.RemoveAll(item => item.RoomId == fastPlayItem.RoomId);
                }

                ConfigureClaimAllButton();
                LayoutContent(clearList: false, onComplete: () => { FadeInContent(true); });
            });
        }

        private void PromoPressedHandler(object sender, InboxPromoPressedArgs args)
        {
            // This guard stops a second tap from opening another deep link before the transition
            // midpoint hides the inbox.
            if (!IsPrimedForDestruction)
            {
                IsPrimedForDestruction = true;
                DeepLinkService.Instance.OpenDeepLinkUri(args.PromoDeepLink);
            }
        }

        private void ShowClaimedGifts(List<LineItemAdjustmentDto> adjustments, Vector3 giftSpawnPoint, Action onComplete)
        {
            List<Prize> prizes = GetClaimedGiftPrizes(adjustments);

            if (prizes.Count > 0)
            {
                // The summary starts from the gift row's spawn point. With no prizes, the
                // completion runs straight away.
                GameManager.Instance.ShowQuickRewardSummary(prizes, giftSpawnPoint, onComplete);
            }
            else
            {
                onComplete.SafeCall();
            }
        }

        private void ShowClaimAll(List<Prize> prizes, Action onComplete)
        {
            // The claim-all summary is a standalone view controller added to ViewManager. Its Init
            // completion removes it and then runs onComplete.
            InboxClaimAllViewController claimVC = ViewControllerExtensions.InstantiateUiViewController<InboxClaimAllViewController>(null);
            ViewManager.Instance.AddViewController(claimVC);
            claimVC.Init(prizes, () => { ViewManager.Instance.RemoveViewController(claimVC, onComplete); });
        }

        private List<Prize> GetClaimedGiftPrizes(List<LineItemAdjustmentDto> adjustments)
        {
            var prizes = new List<Prize>();
            // Never returns null: null or empty adjustments give an empty list.
            if (!adjustments.IsNullOrEmpty())
            {
                prizes = adjustments.Select(a => new Prize(a.CommodityKey, a.Quantity)).ToList();
            }
            return prizes;
        }

        private void ClaimAllButtonPressedHandler(object sender, EventArgs e)
        {
            // Runs after every claim for the chosen filter has finished. It shows all gathered
            // prizes, then rebuilds the table from scratch and re-checks the button.
            Action onClaimingComplete = () =>
            {
                ShowClaimAll(ClaimAllPrizes, () =>
                {
                    ConfigureClaimAllButton();
                    LayoutContent(clearList: true, onComplete: () => { FadeInContent(true); });
                });
            };

            // Reset before any claim starts, so the callbacks below append to a fresh list.
            ClaimAllPrizes = new List<Prize>();

            // Requests, and any other filter without a case, makes claim-all do nothing.
            switch (ActiveFilterType)
            {
                case InboxService.InboxFilterType.All:
                    CallbackCollector callbackCollector = new CallbackCollector();

                    ClaimAllRewards(callbackCollector.AddCallback());
                    // In All, both claims run at once, and onClaimingComplete fires once the
                    // collector has heard from both.
                    ClaimAllGifts(callbackCollector.AddCallback<List<SocialGiftDto>>(response => AllGiftsClaimedCallback(response)));
                    
                    callbackCollector.SetReady(onClaimingComplete);
                    break;
                case InboxService.InboxFilterType.Gifts:
                    ClaimAllGifts(response =>
                    {
                        AllGiftsClaimedCallback(response);
                        onClaimingComplete.SafeCall();
                    });
                    break;
                case InboxService.InboxFilterType.Results:
                    ClaimAllRewards(onClaimingComplete);
                    break;
            }
        }

        private void ClaimAllGifts(Action<List<SocialGiftDto>> onComplete)
        {
            UIService.Instance.ShowActivityIndicator("Claiming All", true, false);
            GiftingService.Instance.OpenAllGifts((response, error) =>
            {
                UIService.Instance.HideActivityIndicator();

                // On failure no prizes are added, but onComplete still runs, with the opened gifts
                // or an empty list, so the claim-all flow carries on.
                if (error == null && response != null)
                {
                    List<Prize> prizes = GetClaimedGiftPrizes(response.Adjustments);
                    ClaimAllPrizes.AddRange(prizes);
                }
                onComplete.SafeCall(response != null ? response.OpenedGifts : new List<SocialGiftDto>());
            });
        }

        private void AllGiftsClaimedCallback(List<SocialGiftDto> openedGifts)
        {
            if (!openedGifts.IsNullOrEmpty())
            {
                foreach (var gift in openedGifts)
                {
                    // Only opened entries of type GiftSend are removed from the local list and
                    // filters.
                    if (gift.SocialGiftRequestType == SocialGiftRequestType.GiftSend)
                    {
                        Gifts.RemoveAll(item => item.Id == gift.Id);
                        RemoveFromFilters(InboxFilterItem.CreateInboxFilterItem(gift, isGiftRequest: false));
                    }
                }
            }
        }

        private void ClaimAllRewards(Action onComplete)
        {
            Action endAction = () =>
            {
                UIService.Instance.HideActivityIndicator();
                onComplete.SafeCall();
            };

            UIService.Instance.ShowActivityIndicator("Claiming All", true, false);
            CallbackCollector callbackCollector = new CallbackCollector();

            // Each reward's claim runs asynchronously, but its filter item is removed and Rewards
            // is cleared at once, before the claims report back.
            if (!Rewards.IsNullOrEmpty())
            {
                var view = this.GetView<InboxView>();

                foreach (RewardInboxEntryModel inboxItem in Rewards)
                {
                    // Each claim's prizes are appended to ClaimAllPrizes as its callback arrives.
                    InboxHelper.ClaimReward(inboxItem, null, callbackCollector.AddCallback<List<Prize>>(prizes => ClaimAllPrizes.AddRange(prizes)));
                    RemoveFromFilters(InboxFilterItem.CreateInboxFilterItem(inboxItem));
                }

                Rewards.Clear();
            }

            if (!FastPlays.IsNullOrEmpty())
            {
                foreach (FastPlayPlayerEntryDto entry in FastPlays)
                {
                    // A fast play is claimed only if it won something and InboxService has a
                    // matching reward entry, the same test UnclaimedFastplayExists uses.
                    if (!entry.RewardsWon.IsNullOrEmpty())
                    {
                        RewardInboxEntryModel rewardInboxEntryModel = InboxService.Instance.RewardForFastPlayItem(entry);
                        if (rewardInboxEntryModel != null)
                        {
                            InboxHelper.ClaimReward(null, entry, callbackCollector.AddCallback<List<Prize>>(prizes => ClaimAllPrizes.AddRange(prizes)));
                        }
                    }
                }
            }

            // The indicator is hidden and onComplete runs once every claim registered above has
            // reported.
            callbackCollector.SetReady(() => endAction.SafeCall());
        }

        private void ConfigureClaimAllButton()
        {
            // Starts hidden, so the Requests filter, or any filter not listed, never shows
            // claim-all.
            var claimAllButtonhidden = true;
            switch (ActiveFilterType)
            {
                case InboxService.InboxFilterType.All:
                    // In All, the button shows if any gift or reward remains, or any fast play
                    // with a claimable reward.
                    claimAllButtonhidden = Gifts.IsNullOrEmpty() && Rewards.IsNullOrEmpty() && !UnclaimedFastplayExists();
                    break;
                case InboxService.InboxFilterType.Gifts:
                    claimAllButtonhidden = Gifts.IsNullOrEmpty();
                    break;
                case InboxService.InboxFilterType.Results:
                    claimAllButtonhidden = Rewards.IsNullOrEmpty() && !UnclaimedFastplayExists();
                    break;
            }

            var view = this.GetView<InboxView>();
            if (view != null)
            {
                view.ShowClaimAll = !claimAllButtonhidden;
            }
        }

        /// <summary>
        /// Returns true at the first fast play that has won rewards and a matching InboxService
        /// reward.
        /// </summary>
        private bool UnclaimedFastplayExists()
        {
            if (FastPlays == null)
            {
                return false;
            }

            foreach (FastPlayPlayerEntryDto entry in FastPlays)
            {
                if (!entry.RewardsWon.IsNullOrEmpty())
                {
                    RewardInboxEntryModel rewardInboxEntryModel = InboxService.Instance.RewardForFastPlayItem(entry);
                    if (rewardInboxEntryModel != null)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void LeaderboardRequestedHandler(object send, InboxEventArgs args)
        {
            if (!IsPrimedForDestruction)
            {
                IsPrimedForDestruction = true;
                // Leaving from the Results filter passes FastPlay, the value ReloadContent checks
                // to open on Results. Other filters pass Unknown.
                DepartureMethod departureMethod = ActiveFilterType == InboxService.InboxFilterType.Results ? DepartureMethod.FastPlay : DepartureMethod.Unknown;
                GameManager.Instance.OpenFastTournamentLeaderboard(args.FastPlayItem.RoomId, departureMethod);
            }
        }

        private void BackButtonPressedHandler(object sender, EventArgs e)
        {
            GoBack();
        }

        private void FilterButtonPressedHandler(object sender, EventArgs e)
        {
            // Cycles through the filters by enum index and wraps to 0. With four values at 0 to 3,
            // pressing on 3 gives (3 + 1) % 4 = 0. This relies on the enum values running from 0
            // with no gaps.
            InboxService.InboxFilterType nextFilter = (InboxService.InboxFilterType)(((int)ActiveFilterType + 1) % Enum.GetValues(typeof(InboxService.InboxFilterType)).Length);
            // Claim-all visibility is refreshed after the layout, since it depends on the new
            // filter.
            ApplyFilter(nextFilter, () => ConfigureClaimAllButton());
        }

        private void ApplyFilter(InboxService.InboxFilterType filterType, Action onComplete = null)
        {
            ActiveFilterType = filterType;
            var view = this.GetView<InboxView>();
            // The label is read by enum index from InboxFilterNames, which needs an entry for
            // every filter.
            view.FilterText = UISettings.SocialSuite.InboxFilterNames[(int)ActiveFilterType];
            // Switching filters always rebuilds every row from the new list.
            LayoutContent(clearList: true, onComplete: () =>
            {
                FadeInContent(true);
                onComplete.SafeCall();
            });
        }

        private void RemoveFromFilters(InboxFilterItem filterItem)
        {
            foreach (InboxService.InboxFilterType filterType in Enum.GetValues(typeof(InboxService.InboxFilterType)))
            {
                // Only the first matching item in each list is removed. The break also ends the
                // enumeration right after the list changes, which a foreach over a List would not
                // allow on its next step.
                foreach (InboxFilterItem filteredInboxItem in FilteredInboxItems[filterType])
                {
                    if (filterItem.Equals(filteredInboxItem))
                    {
                        FilteredInboxItems[filterType].Remove(filteredInboxItem);
                        break;
                    }
                }
            }
        }

        private void GoBack()
        {
            // Cleared so the midpoint handler doesn't hide the inbox a second time, since
            // ManualTransition hides it itself.
            IsPrimedForDestruction = false;
            ViewManager.Instance.ManualTransition(() => InboxService.Instance.HideInboxScreen());
        }

        public void Handle(ChallengeGameStartedFromPlayerProfileEvent evt)
        {
            // Hides the inbox at once, without waiting for a transition midpoint.
            InboxService.Instance.HideInboxScreen();
        }

        public void Handle(ViewTransitionHitMidpointEvent evt)
        {
            // Only a departure started here, through a promo or leaderboard, hides the inbox at
            // the midpoint. The flag is cleared first so this happens once.
            if (IsPrimedForDestruction)
            {
                IsPrimedForDestruction = false;
                InboxService.Instance.HideInboxScreen();
            }
        }
    }
}
