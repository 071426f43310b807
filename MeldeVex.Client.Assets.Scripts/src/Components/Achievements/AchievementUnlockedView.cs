/*
 * Shows a banner with an achievement's title and icon, then raises a completion callback after a
 * fixed delay. Init parents the view under a panel and sets its depth, and ShowUnlockedAchievement
 * fills the label and sprite and starts the timer. The hardware back button is ignored.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Achievements;
using Achievement = MeldeVex.Common.Models.Achievements.Achievement;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.Achievements
{
  public class AchievementUnlockedView : View
  {
    public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

    /// <summary>
    /// A plain delegate field rather than an event; it is raised with null arguments when the
    /// display time ends.
    /// </summary>
    internal EventHandler ShowUnlockedAchievementCompleteHandler;
    [SerializeField]
    private UILabel _achievementNameLabel;
    [SerializeField]
    private UISprite _achievementSprite;
    [SerializeField]
    private AnimaticCollection _animaticCollection;
    [SerializeField]
    private float _displayTime = 3f;

    public override ISkippableIntroOutro IntroOutroAnimation { get { return _animaticCollection; } }

    public void Init(UIPanel parentPanel)
    {
      transform.parent = parentPanel.transform;
      // The depth is reset so the view draws relative to the panel it was just parented under.
      BaseDepth = UISettings.BaseDepths.AchievementNotificationDepths.AchievementUnlockedViewDepth;
    }

    public void ShowUnlockedAchievement(Achievement achievement)
    {
      _achievementNameLabel.text = achievement.Title;
      // The achievement's icon name is mapped through the menu settings to a sprite name.
      _achievementSprite.spriteName = AchievementMenuSettings.GetSpriteNameForMetadata(achievement.GetIconName());

      // The completion handler fires after _displayTime seconds (3 by default) and does not wait
      // for any tap.
      CoEx.WaitAndCallback(this, _displayTime, () =>
      {
        // With no subscriber, the timer ends silently.
        if (ShowUnlockedAchievementCompleteHandler != null)
        {
          ShowUnlockedAchievementCompleteHandler(this, null);
        }
      });
    }
  }
}
