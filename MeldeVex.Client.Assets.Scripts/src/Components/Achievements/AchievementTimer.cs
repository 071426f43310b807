/*
 * Counts down to an achievement's end time, preferring ValidTo over EndDate, and passes " : " to
 * the base timer as its separator.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Utilities.DateTimeTimer;
using MeldeVex.Common.Models.Achievements;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
	public class AchievementTimer : DateTimeTimerModel
	{
		Achievement _achievement;

		public AchievementTimer() : base(" : ")
		{
		}

		public AchievementTimer(Achievement achievement) : base(" : ")
		{
			Achievement = achievement;
		}

		public Achievement Achievement
		{
			get { return _achievement; }
			set
			{
				// A null achievement, or one with neither end time, is rejected with an error log,
				// leaving the previous achievement and timer untouched.
				if (value == null || value.ValidTo == null && value.EndDate == null)
				{
					WoFDebug.LogError("AchievementTimer cannot be set because Achievement is null or missing an end time");
					return;
				}

				_achievement = value;
				Start(Achievement.ValidTo ?? Achievement.EndDate ?? default(DateTime));

				// Days are shown only when the remaining time reaches a day; otherwise the highest
				// unit displayed is hours.
				HighestTimeUnitToDisplay = HighestTimeUnitForTimeRemaining == TimeUnit.Day ? TimeUnit.Day : TimeUnit.Hour;
			}
		}
	}
}
