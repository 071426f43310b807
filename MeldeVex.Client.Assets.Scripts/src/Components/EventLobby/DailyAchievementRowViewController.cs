/*
 * Shows the daily reward achievements with a countdown. On load it passes the service's
 * "DAILY_REWARD" list to a child entry controller placed in the view's spawn area. While the view
 * is visible it handles achievement updates, which point the timer at a daily achievement, and
 * timer ticks, which write the formatted remaining time to the view's label.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    using System.Linq;

    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Services.Achievements;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;
    using MeldeVex.Common.Models.Achievements;
	using MeldeVex.Client.Assets.Scripts.Components.Achievements;

    using TorneVik.Common;
    using TorneVik.Client.Services;

    public class DailyAchievementRowViewController : ViewController, IDomainEventHandler<AchievementsUpdatedEvent>
    {
        private AchievementEntryViewController AchievementEntryVC { get; set; }
        private AchievementTimer AchievementTimer { get; set; }

        protected override void ViewDidLoad()
        {
            this.ResizeChildren = true;
            // Unlike UpdateAchievementsData, this step expects achievement data to be loaded
            // already and to hold a list under this key.
            var dailyAchievementList = Singleton<AchievementService>.Instance.AchievementData.DailyAchievements.Meta["DAILY_REWARD"];

            var spawnArea = this.GetView<DailyAchievementRowView>().AchievementViewParent;
            this.AchievementEntryVC = this.InstantiateChildUiViewController<AchievementEntryViewController>(spawnArea.transform, true, null);
            this.AchievementEntryVC.AchievementsForMetric = dailyAchievementList;
            this.AchievementEntryVC.ResizeChildToWidget(spawnArea);
            // The timer is created here so that ViewDidAppear, which runs after load, can
            // subscribe to it.
            this.AchievementTimer = new AchievementTimer();
        }

        protected override void ViewDidAppear()
        {
            DomainEvents.RegisterDomainEventHandler<AchievementsUpdatedEvent>(this);
            this.AchievementTimer.TimerTick += this.TimerTickHandler;
            // Refreshing once on appear gives the timer an achievement without waiting for the
            // next update event.
            this.UpdateAchievementsData();
        }

        protected override void ViewWillDisappear()
        {
            DomainEvents.UnregisterDomainEventHandler<AchievementsUpdatedEvent>(this);
            // Removing the handler here stops repeated appear and disappear cycles from attaching
            // it more than once.
            this.AchievementTimer.TimerTick -= this.TimerTickHandler;
        }

        public void Handle(AchievementsUpdatedEvent evt)
        {
            this.UpdateAchievementsData();
        }

        private void UpdateAchievementsData()
        {
            var achievementsData = Singleton<AchievementService>.Instance.AchievementData;
            if (achievementsData == null)
            {
                return;
            }

            this.SetAchievementTimer(achievementsData);
        }

        private void SetAchievementTimer(AchievementResponse achievementsData)
        {
	        if ((achievementsData.DailyAchievements != null && !achievementsData.DailyAchievements.Meta.IsNullOrEmpty()))
            {
                // Takes the first non-empty list in Meta's enumeration order. For example, if an
                // empty entry is followed by one holding three items, the timer targets that
                // second list's first item. If every list is empty, the timer keeps its previous
                // achievement.
                foreach (var keyValuePair in achievementsData.DailyAchievements.Meta.Where(kvp => kvp.Value.Count > 0))
                {
                    this.AchievementTimer.Achievement = keyValuePair.Value[0];
                    break;
                }
            }
        }

        private void TimerTickHandler(object sender, System.EventArgs args)
        {
            this.GetView<DailyAchievementRowView>().SetAchievementTimer(this.AchievementTimer.FormattedTimeRemaining());
        }
    }
}
