/*
 * Declares display and footer modes for the round's player UI, and IRoundPlayerUIAvatar, the
 * contract for a player's avatar during a round. An avatar takes a PlayerViewController, plays
 * intro, move and solve animations, and updates its score, turns, name and name tag index. Intro
 * and move animations take optional completion callbacks; count defaults to 0.
 */
using Cymetec;
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.PlayerHeader;
using MeldeVex.Client.Assets.Scripts.Components.PlayerProfile;
using MeldeVex.Client.Assets.Scripts.Enums;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerUI
{
    public enum DisplayMode { None, TossUp, Standard, Social, Bonus }
    public enum FooterMode { Standard, Social, SocialOpponent }

    public interface IRoundPlayerUIAvatar
    {
        void AddPlayerViewController(PlayerViewController playerVC);
        void PlayIntroAnimation(DisplayMode mode, int index, bool isLast, int count = 0, Action onComplete = null);
        void UpdateScore(int score);
        void UpdateTurns(int turns, bool pastTense);
        void SetName(string playerName, bool formatName);
        void SetNameTagIndex(int index);
        void PlayGoToPositionAnimation(PlayerUIPosition posToGo, Action animationComplete = null);
        void PlaySolveAnimation(bool solved);
    }
}
