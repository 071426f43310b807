/*
 * Displays a single unlocked achievement. Achievement must be set before the controller is added.
 * The view plays the unlock presentation at the end of the frame in which it appears, and a sound
 * plays once it has appeared. When the view signals that the presentation has finished,
 * AchievementUnlockCompleteHandler is raised.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Achievements;
using TorneVik.Common;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
  public class AchievementUnlockedViewController : ViewController
  {
    /// <summary>
    /// Raised with this controller as sender and null event args; nothing happens if it is unset.
    /// </summary>
    internal EventHandler AchievementUnlockCompleteHandler;

    internal Achievement Achievement { get; set; }

    protected override void ViewDidLoad()
    {
      AddViewControllerPanel(UISettings.BaseDepths.AchievementNotificationDepths.ContextPanel);
      GetView<AchievementUnlockedView>().Init(ControllerPanel);
      GetView<AchievementUnlockedView>().ShowUnlockedAchievementCompleteHandler += ShowUnlockedAchievementCompleteHandler;
    }

    protected override void ViewWillAppear()
    {
      WoFDebug.Assert(Achievement != null, "Achievement Unlocked View Controller must have an Achievement set before being added to ViewManager!");

      // The show call is deferred to the end of the frame, and Achievement is read when the
      // deferred call runs, not when it is queued.
      GameManager.Instance.DeferToEndOfFrame(() => GetView<AchievementUnlockedView>().ShowUnlockedAchievement(Achievement));
    }

    protected override void ViewDidAppear()
    {
      Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.AchievementReached);
    }

    #region Event Handlers

    private void ShowUnlockedAchievementCompleteHandler(object sender, EventArgs args)
    {
      if (AchievementUnlockCompleteHandler != null)
      {
        AchievementUnlockCompleteHandler(this, null);
      }
    }

    #endregion
  }
}
