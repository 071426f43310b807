/*
 * Singleton that opens two popups: friend search and gift request. Each open hides the tutorial
 * prompt and refuses a second popup while its stored reference is set. It then adds the popup to
 * ViewManager. On dismissal the popup is removed, onComplete is invoked and the reference is
 * cleared. The gift popup can also send the player to the friends page of the social landing menu.
 */
using System;

using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Tutorial;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SocialSuiteHelper : Singleton<SocialSuiteHelper>
    {
        #region Private Properties

        /// <summary>
        /// Set from open until removal completes, and used as the guard against opening twice.
        /// </summary>
        private SocialSuiteSearchFriendPopupViewController SocialSuiteSearchFriendPopupVC { get; set; }

        private SocialSuiteRequestGiftPopupViewController SocialSuiteRequestGiftPopupVC { get; set; }

        #endregion

        #region Open Search Friend Popup Action

        public void OpenSearchFriendPopup(Action onComplete = null)
        {
            // The prompt is hidden even when the guard below returns early.
            Singleton<TutorialService>.Instance.HidePrompt();

            // A refused second call logs an error and returns without invoking onComplete.
            if (SocialSuiteSearchFriendPopupVC != null)
            {
                WoFDebug.LogError("SocialSuiteSearchFriendPopupVC is already open");
                return;
            }

            SocialSuiteSearchFriendPopupVC = ViewControllerExtensions.InstantiateUiViewController<SocialSuiteSearchFriendPopupViewController>();
            SocialSuiteSearchFriendPopupVC.ViewDismissed = () =>
                {
                    // The reference is cleared only in RemoveViewController's callback, so an open
                    // request made during removal is still refused.
                    Singleton<ViewManager>.Instance.RemoveViewController(SocialSuiteSearchFriendPopupVC, () =>
                        {
                            // onComplete runs before the reference is cleared. If onComplete calls
                            // OpenSearchFriendPopup again, the call hits the guard and returns.
                            CoEx.SafeCall(onComplete);
                            SocialSuiteSearchFriendPopupVC = null;
                        });
                };

            Singleton<ViewManager>.Instance.AddViewController(SocialSuiteSearchFriendPopupVC);
        }

        #endregion

        #region Request Gifts Actions

        public void OpenGiftBoxesRequestPopup(Action onComplete = null)
        {
            Singleton<TutorialService>.Instance.HidePrompt();

            if (SocialSuiteRequestGiftPopupVC != null)
            {
                WoFDebug.LogError("SocialSuiteRequestGiftPopupVC is already open");
                return;
            }

            SocialSuiteRequestGiftPopupVC = ViewControllerExtensions.InstantiateUiViewController<SocialSuiteRequestGiftPopupViewController>();
            // The dismissal callback gets a flag that decides whether the friends page opens after
            // removal.
            SocialSuiteRequestGiftPopupVC.ViewDismissed = openSocialFiendListOnExit =>
                {
                    Singleton<ViewManager>.Instance.RemoveViewController(SocialSuiteRequestGiftPopupVC, () =>
                    {
                        CoEx.SafeCall(onComplete);
                        SocialSuiteRequestGiftPopupVC = null;

                        if (openSocialFiendListOnExit)
                        {
                            // Runs after removal, after onComplete and after the reference is
                            // cleared.
                            GameManager.Instance.EnterSocialLandingMenuPage(TargetSocialLandingMenuPage.Friends, true);
                        }
                    });
                };

            Singleton<ViewManager>.Instance.AddViewController(SocialSuiteRequestGiftPopupVC);
        }

        #endregion

    }
}
