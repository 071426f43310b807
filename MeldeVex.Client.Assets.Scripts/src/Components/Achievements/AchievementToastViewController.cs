/*
 * Shows a toast listing daily achievements with new or pending progress, one child entry per
 * achievement, and lets the player claim them, close the toast or open the full achievements menu.
 * CreateEntryViews builds an ordered list from AchievementService, drops entries whose deep link
 * fails validation, caps the count and spawns entry controllers under the toast's table. Button
 * handlers are attached when the view appears and detached when it disappears. Claiming the last
 * remaining entry dismisses the toast through ViewDismissed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.DeepLink;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Services.Achievements;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common.Models.Achievements;
using TorneVik.Common;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
  public class AchievementToastViewController : ViewController
  {
    /// <summary>
    /// Raised when the toast should close: from the back button, or after the last entry has been
    /// claimed.
    /// </summary>
    internal Action ViewDismissed { get; set; }

    /// <summary>
    /// Live entry controllers, created in ViewDidLoad; claim handling removes from this list, and
    /// an empty list means the toast is dismissed.
    /// </summary>
    private List<AchievementToastEntryViewController> EntryViewControllers { get; set; }

    protected override void ViewDidLoad()
    {
      AddViewControllerPanel(UISettings.BaseDepths.WorldTourMenuDepths.AchievementToastPanelDepth);
      EntryViewControllers = new List<AchievementToastEntryViewController>();

      var toastView = GetView<AchievementToastView>();
      toastView.Init();
    }

    protected override void ViewWillAppear()
    {
      var toastView = GetView<AchievementToastView>();
      toastView.Reposition();
    }

    protected override void ViewDidAppear()
    {
      var toastView = GetView<AchievementToastView>();
      // Subscribed here and removed in ViewWillDisappear, so repeated appear and disappear cycles
      // do not stack handlers on the buttons.
      toastView.BackButtonPressed += BackButtonPressedHandler;
      toastView.MoreButtonPressed += MoreButtonPressedHandler;
    }

    protected override void ViewWillBecomeInvisible()
    {
      // Runs whenever the toast becomes invisible, so pending claims are submitted with no
      // callback and the daily new-progress state read by GetAchievementsToDisplay is cleared.
      Singleton<AchievementService>.Instance.ClaimPendingAchievements(null);
      Singleton<AchievementService>.Instance.ClearNewProgressedDailyAchievements();
    }
    

    protected override void ViewWillDisappear()
    {
      var toastView = GetView<AchievementToastView>();
      toastView.BackButtonPressed -= BackButtonPressedHandler;
      toastView.MoreButtonPressed -= MoreButtonPressedHandler;
    }

    internal void CreateEntryViews()
    {
      // The list is built and entries created only inside this callback, which needs the loaded
      // view for TableTransform and the list created in ViewDidLoad.
      ExecuteWhenLoaded(() =>
      {
        var achievementsToDisplay = GetAchievementsToDisplay();

        // Limit number of toasts created.
        var maxToasts = GameConfigurations.Achievements.MaxAchievementsPerToast;

        var createdCount = 0;
        foreach (var achievement in achievementsToDisplay)
        {
          // Only created entries count toward the cap, so skipped ones free a slot. Example: with
          // a cap of 3 and five achievements where the second has an invalid deep link, the first,
          // third and fourth are created.
          if (createdCount >= maxToasts)
          {
            break;
          }
          // The deep link comes from the achievement's metadata; if DeepLinkService rejects it, no
          // entry is made for that achievement.
          var deepLink = achievement.Key.GetMetadataItem("deepLink");

          var valid = Singleton<DeepLinkService>.Instance.ValidateDeepLink(deepLink);
          if (!valid)
          {
            continue;
          }
          CreateEntryView(achievement.Key, achievement.Value);
          createdCount++;
        }
      });
    }

    private void CreateEntryView(Achievement achievement, long oldProgress)
    {
      var toastView = GetView<AchievementToastView>();

      // The entry is parented under the toast table; oldProgress is the previous value from the
      // service map, or the current MetricProgress for meta achievements not in that map.
      var entryViewController = this.InstantiateChildUiViewController<AchievementToastEntryViewController>(toastView.TableTransform);
      entryViewController.Init(achievement, oldProgress);
      entryViewController.AchievementClaimed += AchievementClaimedHandler;

      EntryViewControllers.Add(entryViewController);
    }

    /// <summary>
    /// Returns achievement and previous-progress pairs in four groups: newly progressed ready ones,
    /// remaining ready meta achievements by Id, newly progressed incomplete ones, then remaining
    /// incomplete meta achievements by Id. Complete achievements are never added.
    /// </summary>
    private List<KeyValuePair<Achievement, long>> GetAchievementsToDisplay()
    {
      var newProgressedAchievements = new Dictionary<Achievement, long>();
      // Without the new-progress flag the map stays empty, so every result comes from the meta
      // lists with current progress as old progress.
      if (Singleton<AchievementService>.Instance.HasNewProgressOnDailyAchievements)
      {
        newProgressedAchievements = Singleton<AchievementService>.Instance.PreviousDailyAchievementsProgress;
      }

      var achievementsToDisplay = new List<KeyValuePair<Achievement, long>>();

      // Achievements completed recently.
      achievementsToDisplay.AddRange(newProgressedAchievements.Where(a => a.Key.Status == AchievementStatus.ReadyForCompletion));
      // The Id check skips achievements already taken from the progressed map, so none is listed
      // twice.
      var completedMetaAchievements = Singleton<AchievementService>.Instance.AchievementData.DailyAchievements
        .FindAllMetaAchievements(
          a => a.Status == AchievementStatus.ReadyForCompletion
               && newProgressedAchievements.All(kvp => kvp.Key.Id != a.Id));
      // Ascending Id order for the meta group; the progressed entries added above keep the map's
      // enumeration order.
      completedMetaAchievements.Sort((x, y) => x.Id.CompareTo(y.Id));
      achievementsToDisplay.AddRange(completedMetaAchievements.Select(a => new KeyValuePair<Achievement, long>(a, a.MetricProgress)));

      // Incomplete achievements.
      achievementsToDisplay.AddRange(newProgressedAchievements.Where(a => a.Key.Status == AchievementStatus.Incomplete));
      var incompleteMetaAchievements = Singleton<AchievementService>.Instance.AchievementData.DailyAchievements
        .FindAllMetaAchievements(
          a => a.Status == AchievementStatus.Incomplete
               && newProgressedAchievements.All(kvp => kvp.Key.Id != a.Id));
      incompleteMetaAchievements.Sort((x, y) => x.Id.CompareTo(y.Id));
      achievementsToDisplay.AddRange(incompleteMetaAchievements.Select(a => new KeyValuePair<Achievement, long>(a, a.MetricProgress)));

      return achievementsToDisplay;
    }

    #region Event Handlers

    private void BackButtonPressedHandler(object sender, EventArgs args)
    {
      Singleton<AnalyticsService>.Instance.TrackAchievementToastClosed(AchievementToastCloseContext.Close);
      CoEx.SafeCall(ViewDismissed);
    }

    private void MoreButtonPressedHandler(object sender, EventArgs args)
    {
      Singleton<AnalyticsService>.Instance.TrackAchievementToastClosed(AchievementToastCloseContext.ViewMore);
      // Unlike the back button, this does not raise ViewDismissed; it records analytics and opens
      // the achievements menu.
      GameManager.Instance.StartAchievementsMenu();
    }

    private void AchievementClaimedHandler(object sender, AchievementClaimedEventArgs args)
    {
      // The claimed entry is removed from the list and the hierarchy first, so the empty check
      // below no longer counts it.
      var entryViewController = sender as AchievementToastEntryViewController;
      if (entryViewController != null)
      {
        EntryViewControllers.Remove(entryViewController);
        RemoveChild(entryViewController);
      }

      // Last entry claimed: records Claim as the close reason and dismisses. Otherwise the table
      // is repositioned to close the gap left by the removed entry.
      if (EntryViewControllers.IsNullOrEmpty())
      {
        Singleton<AnalyticsService>.Instance.TrackAchievementToastClosed(AchievementToastCloseContext.Claim);
        CoEx.SafeCall(ViewDismissed);
      }
      else
      {
        var toastView = GetView<AchievementToastView>();
        toastView.Reposition();
      }

      // The sound and reward summary run in both cases, after any dismissal; the summary uses the
      // prizes and position from the entry's event args with an empty completion callback.
      Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.AchievementClaimed);
      GameManager.Instance.ShowQuickRewardSummary(args.Prizes, args.Position, () => { });
    }

    #endregion
  }
}
