/*
 * Controls the email dialog. On load it writes the reward description and the initial submit
 * state. While visible it listens to the view's events and re-validates on every input change.
 * Submitting sends the address to the user service: on success it closes the dialog, optionally
 * shows and grants the configured reward, and records analytics; on failure it shows an alert
 * whose text depends on the error code. Subscriptions are added in ViewDidAppear and removed in
 * ViewWillDisappear.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Analytics.AnalyticModels;
using MeldeVex.Client.Assets.Scripts.Configuration;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common.Models.Game;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class EditEmailViewController : ViewController
    {
        #region MVC entry points

        protected override void ViewDidLoad ()
        {
            UpdateDescription();
            UpdateSubmissionAllowed();
        }

        protected override void ViewDidAppear ()
        {
            EditEmailView view = GetView<EditEmailView>();
            view.EmailChangeSubmitted += EmailSubmittedHandler;
            view.BackButtonPressed += CancelledHandler;
            view.EmailInputChanged += EmailInputChangedHandler;
        }

        protected override void ViewWillDisappear ()
        {
            EditEmailView view = GetView<EditEmailView>();
            view.EmailChangeSubmitted -= EmailSubmittedHandler;
            view.BackButtonPressed -= CancelledHandler;
            view.EmailInputChanged -= EmailInputChangedHandler;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The address is read at submit time. The activity indicator is hidden as soon as the
        /// callback runs, whatever the outcome.
        /// </summary>
        private void EmailSubmittedHandler (object sender, EventArgs args)
        {
            UIService.Instance.ShowActivityIndicator("Saving Your Email", true, false);

            String email = GetView<EditEmailView>().InputText;
            UserService.Instance.UpdateUserEmail(email, (userError) => {
                UIService.Instance.HideActivityIndicator();

                if (userError == null) {
                    CloseView();

                    // Stays null when the reward is disabled, so analytics records the update
                    // without a reward. The inventory grant runs only in the reward summary's
                    // completion callback and is booked as gift credit.
                    Prize reward = null;
                    if (GameConfigurations.PlayerProfile.UpdateEmailRewardEnabled) {
                        reward = GameConfigurations.PlayerProfile.UpdateEmailReward;
                        GameManager.Instance.ShowQuickRewardSummary(new List<Prize> { reward }, Vector3.zero, () => {
                            InventoryService.Instance.AdjustInventory(reward.CommodityKey, reward.Quantity, LedgerEntryType.GiftCredit, ReferenceType.Offer, "Update Email Reward", null);
                        });
                    }

                    AnalyticsService.Instance.TrackUpdateEmail(email, reward);
                } else {
                    // The connection-error text is the default. The invalid-address and
                    // email-in-use codes each replace it with an email-specific title and message.
                    String title = "Connection Error";
                    String message = "Unable to reach MeldeVex servers at this time.\n\nPlease check your internet connection and try again.";

                    if (userError.ErrorCode == TorneVik.Common.Errors.Users.InvalidEmailAddress.ErrorCode) {
                        title = "Email Error";
                        message = "That Email address is invalid.";
                    }

                    if (userError.ErrorCode == TorneVik.Common.Errors.Users.EmailInUse.ErrorCode) {
                        title = "Email Error";
                        message = "That Email is not allowed.";
                    }

                    // An acknowledgment alert. The error code and numeric status code are passed
                    // along with the chosen text.
                    AlertService.Instance.AlertUser(AlertType.Acknowledgment, title, message, e => UIService.Instance.HideActivityIndicator(), userError.ErrorCode, (int)userError.StatusCode);
                }
            });
        }

        /// <summary>
        /// Empty when the reward is disabled. Otherwise, for example, quantity 50 with commodity
        /// key "coins" gives "ENTER YOUR EMAIL TO GET 50 FREE COINS".
        /// </summary>
        void UpdateDescription ()
        {
            EditEmailView view = GetView<EditEmailView>();
            String message = String.Empty;

            if (GameConfigurations.PlayerProfile.UpdateEmailRewardEnabled) {
                var prize = GameConfigurations.PlayerProfile.UpdateEmailReward;
                message = string.Format("ENTER YOUR EMAIL TO GET {0} FREE {1}", prize.Quantity, prize.CommodityKey.ToUpper());
            }

            view.DescriptionText = message;
        }

        void EmailInputChangedHandler (object sender, EventArgs args)
        {
            UpdateSubmissionAllowed();
        }

        void CancelledHandler (object sender, EventArgs args)
        {
            CloseView();
        }

        /// <summary>
        /// Static because closing goes through the profile manager's singleton, not through this
        /// instance.
        /// </summary>
        static void CloseView ()
        {
            PlayerProfileManager.Instance.CloseEmailUpdate();
        }

        /// <summary>
        /// Runs on load and on every input change. UserService.IsEmailValid decides the result, and
        /// the view uses it both to colour the text and to gate submit.
        /// </summary>
        void UpdateSubmissionAllowed ()
        {
            EditEmailView view = GetView<EditEmailView>();
            string input = view.InputText;
            bool validAddress = UserService.IsEmailValid(input);

            view.SetSubmissionAllowed(validAddress);
        }

        #endregion
    }
}
