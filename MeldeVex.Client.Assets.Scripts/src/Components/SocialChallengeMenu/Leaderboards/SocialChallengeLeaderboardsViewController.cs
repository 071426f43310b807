/*
 * Drives the social challenge leaderboard screen. On load it builds one scroll view controller per
 * tab kind, wraps them in a MultiViewController that tracks which one is active, and embeds a
 * simple weekly progress panel in the view's container. Scroll views report player changes through
 * PlayerInfoUpdated, which refreshes the rank and promotion shown in the header. The subtype
 * button switches the active scroll view and then reapplies the current view option to it.
 * LeaderboardRank, set in UpdatePlayerInfoHeader, supplies the first tab's frame title.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Leaderboards;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Social;
using MeldeVex.Client.Assets.Scripts.Utilities.ViewController;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.HeadToHead;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.Leaderboards
{
	public class SocialChallengeLeaderboardsViewController : LeaderboardsViewController
	{
		internal SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType? StartTabType { get; set; }

		private List<SocialChallengeLeaderboardsScrollViewController> SocialChallengeLeaderboardsScrollViewControllers { get; set; }
		private MultiViewController<SocialChallengeLeaderboardsScrollViewController> MultiViewController { get; set; }
		private SocialChallengeWeeklyProgressViewController SocialChallengeWeeklyProgressVC { get; set; }

		private int ActiveTabViewOption { get; set; }
		private SocialChallengeLeaderboardRank LeaderboardRank { get; set; }

		protected override void ViewDidLoad()
		{
			base.ViewDidLoad();

			var view = GetView<SocialChallengeLeaderboardsView>();

			SocialChallengeLeaderboardsScrollViewControllers = new List<SocialChallengeLeaderboardsScrollViewController>();
			// Enum.GetValues returns the values in ascending numeric order, so each tab's list
			// position equals its int value, which the cast on StartTabType relies on.
			foreach (SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType tabType in Enum.GetValues(typeof(SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType)))
			{
				CreateScrollViewController(tabType);
			}

			// A caller may set StartTabType before load; otherwise the screen opens on MyTitle.
			if (!StartTabType.HasValue) StartTabType = SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyTitle;
			MultiViewController = new MultiViewController<SocialChallengeLeaderboardsScrollViewController>(SocialChallengeLeaderboardsScrollViewControllers, (int)StartTabType.Value);

			ActiveTabViewOption = 0;

			SocialChallengeWeeklyProgressVC = this.InstantiateChildUiViewController<SocialChallengeWeeklyProgressViewController>(view.H2HInfoContainer.transform);
			SocialChallengeWeeklyProgressVC.ResetHorizontalAnchorsToWidget(view.H2HInfoContainer);
			SocialChallengeWeeklyProgressVC.IsSimpleVersion = true;

			ShowTabCategoryContent();
		}

		protected override void ViewWillAppear()
		{
			var view = GetView<SocialChallengeLeaderboardsView>();
			// GetValueOrDefault shows an unknown rank as 0.
			view.PlayerRanking = MultiViewController.ActiveVC.PlayerRank.GetValueOrDefault();
			// The score arrives later through a callback, and it is dropped when no status comes
			// back or when the view has been destroyed in the meantime.
			SocialChallengeLeaderboardsService.Instance.GetMetaGameStatusUpdated((MetaGameStatusResponse metaGameStatus) =>
				{
					if (metaGameStatus == null || view.IsInvalidOrDestroyed())
					{ return; }

					view.PlayerScore = metaGameStatus.PlayerStatus.CycleEarnings;
				});
					
		}

		protected override void ViewDidAppear()
		{
			base.ViewDidAppear();
			// Subscribe here to bubble up
			var view = GetView<SocialChallengeLeaderboardsView>();
			view.LeaguesButtonPressed += RanksButtonPressedHandler;
		}

		#region Create Tabs

		private void CreateScrollViewController(SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType tabType)
		{
			Transform spawnContainer = GetView<SocialChallengeLeaderboardsView>().ScrollViewsSpawnContainer;

			var scrollViewVC = ViewControllerExtensions.InstantiateUiViewController<SocialChallengeLeaderboardsScrollViewController>(tabType == SocialChallengeLeaderboardsView.SocialChallengeLeaderboardsTabType.MyFriends ? "SocialChallengeLeaderboardsFriendsScrollView" : null);
			scrollViewVC.TabType = tabType;
			// Each object is named after its tab, for example AllPlayersScrollViewController,
			// which keeps the three instances apart in the hierarchy.
			scrollViewVC.gameObject.name = tabType + "ScrollViewController";
			scrollViewVC.DismissWTLView = DismissView;
			scrollViewVC.PlayerInfoUpdated += PlayerInfoUpdatedHandler;
			scrollViewVC.gameObject.InitTransform(spawnContainer);

			AddChild(scrollViewVC, scrollViewVC.transform);
			SocialChallengeLeaderboardsScrollViewControllers.Add(scrollViewVC);
		}

		protected override void UpdatePlayerInfoHeader(Player player)
		{
			var view = GetView<SocialChallengeLeaderboardsView>();
			LeaderboardRank = SocialChallengeLeaderboardsService.Instance.GetRank(player);
			view.PlayerScope = LeaderboardRank.Title.ToUpper();

			VanityAssetHelper.Instance.GetRankTexture(LeaderboardRank, (Texture texture) =>
			{
				// The badge texture loads asynchronously, and the callback does nothing if this
				// controller has been destroyed by then.
				if (this.IsInvalidOrDestroyed()) { return; }
				view.PlayerScopeBadgeTexture = texture;
			});
		}

		private void PlayerInfoUpdatedHandler(object sender, EventArgs args)
		{
			// The rank comes from the scroll view that raised the event, while the promotion comes
			// from the active scroll view's user entry, and these need not be the same scroll
			// view. When there is no user entry, the promotion falls back to None.
			var scrollViewVC = sender as SocialChallengeLeaderboardsScrollViewController;
			var view = GetView<SocialChallengeLeaderboardsView>();
			view.PlayerRanking = scrollViewVC.PlayerRank.GetValueOrDefault();

			SocialChallengeLeaderboardsEntryViewController userEntryVC = MultiViewController.ActiveVC.UserEntryVC;
			if (userEntryVC != null)
			{
				view.SetPromotion(userEntryVC.Promotion);
			}
			else
			{
				view.SetPromotion(SocialChallengeLeaderboardsPromotionType.None);
			}
		}

		#endregion
		#region View Option Bar

		protected override void UpdateLeaderboardSubtypeButton(bool changeSubtypeBeforeUpdate)
		{
			SocialChallengeLeaderboardsView view = GetView<SocialChallengeLeaderboardsView>();

			if (changeSubtypeBeforeUpdate)
			{
				MultiViewController.ActivateNext();
			}

			int index = MultiViewController.ActiveIndex;
			// The active index is read after any switch and also indexes HeadToHeadSubtypeNames,
			// so that array needs an entry for every tab.
			view.LeaderboardSubtypeButtonLabel = LeaderboardsConstants.LeaderboardsUI.HeadToHeadSubtypeNames[index];

			// Index 0 is the MyTitle tab, whose title uses the rank title, for example "Gold
			// Standings" for a rank titled Gold. Every other tab shares one fixed title.
			if (index == 0)
			{
				view.ScrollFrameTitle = string.Format("{0} Standings", LeaderboardRank.Title);
			}
			else
			{
				view.ScrollFrameTitle = "Head To Head Standings";
			}

			// The option is reapplied without advancing, so the newly active scroll view receives
			// the current option.
			UpdateLeaderboardViewOptionButton(false);
		}

		protected override void UpdateLeaderboardViewOptionButton(bool changeOptionBeforeUpdate)
		{
			SocialChallengeLeaderboardsView view = GetView<SocialChallengeLeaderboardsView>();

			if (changeOptionBeforeUpdate)
			{
				// Cycles through TabViewOptionNames and wraps around; with three names the option
				// goes 0, 1, 2, 0.
				ActiveTabViewOption = (ActiveTabViewOption + 1) % LeaderboardsConstants.LeaderboardsUI.TabViewOptionNames.Length;
			}

			view.LeaderboardViewOptionButtonLabel = LeaderboardsConstants.LeaderboardsUI.TabViewOptionNames[ActiveTabViewOption];

			// The int is cast back to LeaderboardsTabViewOption, so the names array and the enum
			// must list the options in the same order.
			MultiViewController.ActiveVC.ApplyLeaderboardViewOption((LeaderboardsConstants.LeaderboardsTabViewOption)ActiveTabViewOption);
		}

		#endregion

		private void RanksButtonPressedHandler(object sender, EventArgs eventArgs)
		{
			WorldTourLeaderboardsManager.Instance.ShowSocialChallengeRanksMenu();
		}
	}
}
