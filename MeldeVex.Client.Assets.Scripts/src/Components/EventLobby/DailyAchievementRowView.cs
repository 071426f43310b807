/*
 * Exposes the widget where a daily achievement entry is spawned and a label for the time
 * remaining. SetAchievementTimer fills that label with ready-made text, and the hardware back
 * button is ignored.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.EventLobby
{
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class DailyAchievementRowView : View
    {
        [SerializeField]
        private UIWidget _spawnArea;

        [SerializeField]
        private UILabel _timerLabel;

        internal UIWidget AchievementViewParent
        {
            get
            {
                return this._spawnArea;
            }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        /// <summary>
        /// Shows the string exactly as given; no formatting happens here.
        /// </summary>
        internal void SetAchievementTimer(string timeRemaining)
        {
            this._timerLabel.text = timeRemaining;
        }
    }
}
