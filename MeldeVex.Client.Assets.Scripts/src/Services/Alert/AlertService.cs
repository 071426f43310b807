/*
 * Shows modal alerts and keeps the open ones on a static stack, newest on top. Every AlertUser
 * overload ends in the model-based one, which attaches the callback, appends any codes, records
 * the alert with analytics and passes the model to LoadViewController; that creates the prefab,
 * registers it with ViewManager and pushes it, and the model's dismissal pops the top entry.
 * Generic network errors are merged so only one such alert is open at a time. Tournament results
 * are shown one at a time, each saved to inventory before the next appears, and network-failure
 * and alert domain events become alerts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Components.Audio;
using MeldeVex.Client.Assets.Scripts.Components.Pat;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using MeldeVex.Client.Assets.Scripts.Services.Inventory;
using InventoryService = MeldeVex.Client.Assets.Scripts.Services.Inventory.InventoryService;
using MeldeVex.Client.Assets.Scripts.Services.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Tournaments;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Common;
using MeldeVex.Common.Models.Game;
using MeldeVex.Common.Models.Tournaments;
using TorneVik.Common;
using TorneVik.Client.Services;
using MeldeVex.Common.Models.Locations;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Common.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Services.Alert
{
    public partial class AlertService : Singleton<AlertService>, IDomainEventHandler, IDomainEventHandler<NetworkRequestFailEvent>, IDomainEventHandler<NetworkRequestFailDecisionEvent>, IDomainEventHandler<AlertUserEvent>
    {
        /// <summary>
        /// Shared by all instances, and the constructor assigns a new stack each time it runs. The
        /// top is the newest alert, and the count sets the next alert's depth.
        /// </summary>
        static Stack<AlertViewController> _activeAlertViewControllers;

        /// <summary>
        /// Raised after an alert is removed, only when the button recorded in its response is
        /// Cancel.
        /// </summary>
        public event EventHandler AlertDismissedOnCancelButton;

        /// <summary>
        /// Set while the merged generic network error alert is open; later calls then add callbacks
        /// instead of opening another alert.
        /// </summary>
        bool IsNetworkRequestFailureMessageShown { get; set; }
        /// <summary>
        /// Multicast delegate collecting each onComplete passed while the merged alert is open;
        /// they run together once it is dismissed.
        /// </summary>
        private Action NetworkErrorAlertHandlers { get; set; }

        public bool IsAlertOpen { get { return !(_activeAlertViewControllers.Count == 0); } }

        public AlertService()
        {
            // Subscribes this instance to the three domain events it has handlers for.
            DomainEvents.RegisterDomainEventHandler(this);
            _activeAlertViewControllers = new Stack<AlertViewController>();
        }

        /// <summary>
        /// errorText only goes to the log; the player sees the fixed connection message. This alert
        /// is not merged, so each call opens one, and onComplete runs on its dismissal.
        /// </summary>
        public void AlertNetworkErrorTextOnly(string errorText, Action onComplete = null)
        {
            WoFDebug.LogError("request fail: " + errorText);
            AlertUser(AlertType.Acknowledgment, "Connection Error", "Unable to reach MeldeVex servers at this time.\n\nPlease check your internet connection and try again.",
                response => onComplete.SafeCall(), 0, 0, AlertCategory.Error);
        }

        public void AlertGenericNetworkError(Error error, Action onComplete = null)
        {
            WoFDebug.LogCommonError(error);
            WoFDebug.RecordCustomStackTracePoint(error.MessageIfValid(), error);
            if(onComplete != null)
            {
                NetworkErrorAlertHandlers += onComplete;
            }
            // Merges repeated failures: if three requests fail while the alert is open, only the
            // first opens it, all three callbacks sit in the delegate, and they run together once
            // the player dismisses it.
            if (!IsNetworkRequestFailureMessageShown)
            {
                IsNetworkRequestFailureMessageShown = true;
                AlertGenericNetworkErrorInternal(error, () =>
                    {
                        // Cleared before the handlers run, so a handler that fails again opens a
                        // new alert instead of being absorbed into the closing one.
                        IsNetworkRequestFailureMessageShown = false;
                        var handlers = NetworkErrorAlertHandlers;
                        // Reset before invoking so the next alert starts with an empty callback
                        // list.
                        NetworkErrorAlertHandlers = null;
                        handlers.SafeCall();
                    });
            }
        }

        /// <summary>
        /// A connection error that asks the player to try again (Accept) or not (Cancel, labelled
        /// GIVE UP when cancelAsGiveUp is set); the caller acts on the button pressed. Unlike
        /// AlertGenericNetworkError, every call opens its own alert.
        /// </summary>
        public void AlertGenericNetworkErrorWithRetryDecision(Error error, Action<IAlertResponse> onAlertResponse, bool cancelAsGiveUp = false)
        {
            WoFDebug.LogCommonError(error);
            WoFDebug.RecordCustomStackTracePoint(error.MessageIfValid(), error);

            string title, body;
            // inShow is false, so the body never carries the progress-loss warning; it still ends
            // with the error and status codes.
            GetErrorAlertText(error, false, out title, out body);
            var model = new AlertModel(AlertType.Decision, title, body)
            {
                AcceptButtonText = Constants.Alerts.AlertUISettings.NetworkErrorText.TryAgainButton,
                CancelButtonText = cancelAsGiveUp ? Constants.Alerts.AlertUISettings.NetworkErrorText.GiveUpButton : Constants.Alerts.AlertUISettings.NetworkErrorText.CancelButton
            };
            // Codes are passed as zero because GetErrorAlertText already put them in the body;
            // nonzero values would append them a second time.
            AlertUser(model, onAlertResponse, 0, 0, AlertCategory.Error);
        }

        public bool CheckForNetworkConnectivityAndShowAlert(Action errorCallback = null)
        {
            // Returns false after showing, or joining, the merged network alert; errorCallback
            // runs when that alert closes.
            if (NetworkService.HasNetworkConnectivity == false)
            {
                AlertGenericNetworkError(Errors.General.NetworkingError, errorCallback);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens one acknowledgment alert each time; the merging of repeated failures is done by
        /// AlertGenericNetworkError around this call.
        /// </summary>
        private void AlertGenericNetworkErrorInternal(Error error, Action onComplete = null)
        {
            string title, body;
            GetErrorAlertText(error, false, out title, out body);
            AlertUser(AlertType.Acknowledgment, title, body, response => onComplete.SafeCall(), 0, 0, AlertCategory.Error);
        }

        public AlertViewController AlertUser(AlertType type, string title, string body, Action<IAlertResponse> onAlertResponse, int errorCode = 0, int statusCode = 0, AlertCategory alertCategory = AlertCategory.Normal)
        {
            var model = new AlertModel(type, title, body);

            return AlertUser(model, onAlertResponse, errorCode, statusCode, alertCategory);
        }

        public AlertViewController AlertUser(AlertType type, Error error, Action<IAlertResponse> onAlertResponse, int errorCode = 0, int statusCode = 0, AlertCategory alertCategory = AlertCategory.Error)
        {
            // Always titled Error with the error's message as body; the category defaults to Error
            // rather than Normal.
            return AlertUser(type, "Error", error.Message, onAlertResponse, errorCode, statusCode, alertCategory);
        }

        public AlertViewController AlertUser(Error error, Action<IAlertResponse> onAlertResponse = null, int errorCode = 0, int statusCode = 0, AlertCategory alertCategory = AlertCategory.Error)
        {
            // onAlertResponse may be null here because Acknowledgment is the one type the model
            // overload accepts without a callback.
            return AlertUser(AlertType.Acknowledgment, error, onAlertResponse, errorCode, statusCode, alertCategory);
        }

        public AlertViewController AlertUser(AlertModel model, Action<IAlertResponse> onAlertResponse, int errorCode = 0, int statusCode = 0, AlertCategory alertCategory = AlertCategory.Normal)
        {
            WoFDebug.Assert(model != null, "Null Alert Model Provided");
            // Every type other than Acknowledgment needs a callback so the player's choice reaches
            // the caller.
            WoFDebug.Assert(onAlertResponse != null || model.Type == AlertType.Acknowledgment, "Null Callback: Control must be returned to someone.");

            model.Callback = onAlertResponse;

            // Any nonzero code appends a line and forces the Error category: errorCode 12 with
            // statusCode 0 turns body B into "B\nError code: 12   Status code: 0", even if the
            // caller asked for Normal.
            if (errorCode != 0 || statusCode != 0)
            {
                model.BodyText = string.Format("{0}\nError code: {1}   Status code: {2}", model.BodyText, errorCode, statusCode);
                alertCategory = AlertCategory.Error;
            }

            // Tracked after the codes are appended, so analytics records the final body.
            AnalyticsGameInfoManager.Instance.TrackAppAlert(model.TitleText, alertCategory, model.BodyText);

            return LoadViewController(model);
        }

        private AlertViewController LoadViewController(AlertModel model)
        {
            // Depth is the number of alerts already open: the first gets 0, one opened above it
            // gets 1.
            model.DepthDelta = _activeAlertViewControllers.Count;

            // The handler pops whichever controller is on top, not this model's own, so it matches
            // only when alerts close newest first.
            model.AlertDissmissed += (sender, args) => RemoveTopAlertViewController();
            var prefabName = model.ViewResourceName;

            var alertViewController = ViewControllerExtensions.InstantiateUiViewController<AlertViewController>(prefabName, false);

            ViewManager.Instance.AddViewController(alertViewController);

            // Pushed after ViewManager registration and before the model is set, so the stack
            // already holds it when the view becomes visible.
            _activeAlertViewControllers.Push(alertViewController);

            alertViewController.SetAlertModel(model);
            alertViewController.SetViewIsVisible(true);

            return alertViewController;
        }

        public void ForceDismissal()
        {
            // Iterates over a copy because each forced dismissal pops the live stack. The copy keeps
            // the stack's order, so the newest alert is dismissed first.
            var viewControllers = new Stack<AlertViewController>(_activeAlertViewControllers.Reverse());
            while (viewControllers.Count > 0)
            {
                var viewController = viewControllers.Pop();

                viewController.ForceAlertDismissal();
            }
        }

        private void RemoveTopAlertViewController()
        {
            // The pressed button is read before the controller leaves ViewManager. Responses start
            // as Dismiss, so the cancel event fires only for an explicit Cancel.
            var alertVC = _activeAlertViewControllers.Pop();
            var buttonPressed = alertVC.Response.ButtonTypePressed;
            RemoveAlertViewController(alertVC);

            if (buttonPressed == AlertButtonType.Cancel)
            {
                AlertDismissedOnCancelButton.InvokeIfNotNull(this);
            }
        }

        private static void RemoveAlertViewController(AlertViewController alertVC)
        {
            ViewManager.Instance.RemoveViewController(alertVC);
        }

        public void GetErrorAlertText(Error error, bool inShow, out string title, out string body)
        {
            // The two economy codes get purchase wording and every other error is reported as a
            // connection problem. Either way the codes follow: with inShow true, an
            // insufficient-funds error reads "Purchase Failed.", then the progress-loss warning,
            // then the error code and the status code as an integer.
            if (error.ErrorCode.EqualsAny(
                Errors.Economy.CannotDebitMoreThanCurrentBalance.ErrorCode,
                Errors.Economy.InsufficientFunds.ErrorCode))
            {
                title = "Purchase Error";
                body = "Purchase Failed.";
            }
            else
            {
                title = "Connection Error";
                body = "Unable to reach MeldeVex servers at this time.\n\nPlease check your internet connection and try again.";
            }

            string errorFormatString = inShow ? "{0}\nIf you don't have internet access at this time, you may lose some game progress.\n\nError code: {1}   Status code: {2}" : "{0}\nError code: {1}   Status code: {2}";

            body = string.Format(errorFormatString, body, error.ErrorCode, (int)error.StatusCode);
        }


        private AlertModel GetCollectionRedemptionAlertModel(CollectibleCollection collectibleCollection)
        {
            var rewards = collectibleCollection.Rewards;
            // Null rewards give a plain error alert; an empty list gives a reward alert with no
            // entries.
            if (rewards == null)
            {
                return new AlertModel(AlertType.Acknowledgment, "Error", "Cannot find rewards' data.");
            }

            var model = new AlertModel(AlertType.Acknowledgment, string.Empty, string.Empty){ViewResourceName = "RewardAlertView", DismissButtonText = "GREAT!"};

            // ListText and SpriteNames are filled in the same order, so index i of each describes
            // the same reward.
            foreach (var reward in rewards)
            {
                model.ListText.Add(reward.GetRewardDisplayText());
                model.SpriteNames.Add(reward.GetRewardSpriteName());
            }

            // The title is the collection's location name, looked up after the rewards are listed.
            Location location = Singleton<Locations.LocationService>.Instance.GetLocation(collectibleCollection.LocationKey);
            model.TitleText = location.Name;

            return model;
        }

        public void ShowCollectionRedemptionAlert(CollectibleCollection collectibleCollection, bool failed, string errorMessage, Action onSuccess = null)
        {
            // On failure onSuccess is never called; the error alert closes with an empty callback.
            if (failed)
            {
                AlertUser(AlertType.Acknowledgment, "Error", errorMessage, response => { });
            }
            else
            {
                var model = GetCollectionRedemptionAlertModel(collectibleCollection);

                AlertUser(model,
                    response => onSuccess.SafeCall());
            }
        }

        public void ShowTournamentPendingResults()
        {
            // Returns quietly when the tournament service reports nothing to show.
            if (!TournamentService.Instance.CanShowPendingTournamentResults)
            {
                return;
            }

            // The pending results are copied before DisplayedTournamentResults is called, so the
            // alerts work from their own queue whatever that call does to the service's list.
            var tournamentResults = new Queue<TournamentWinResult>(TournamentService.Instance.PendingTournamentResults);
            TournamentService.Instance.DisplayedTournamentResults();

            // Sound and voice line play once for the whole batch, not once per result.
            Singleton<AudioManager>.Instance.PlaySound(AudioClipName.Effects.TournamentPrize);
            Singleton<PatAudioManager>.Instance.PlayAudio(PatAudioClip.Tournaments.Summary);

            ShowTournamentEndAlert(tournamentResults);
        }

        void ShowTournamentEndAlert(Queue<TournamentWinResult> tournamentResults)
        {
            // Peek rather than Dequeue: a result leaves the queue only after its prizes are saved,
            // so a failed save shows it again. Peek throws on an empty queue, so at least one
            // result must be queued.
            TournamentWinResult currentResult = tournamentResults.Peek();
            var model = new TournamentEndAlertModel(currentResult);

            AlertUser(model, response =>
            {
                // Waits 0.25 seconds after dismissal before showing the saving indicator and
                // sending the adjustments.
                CoEx.WaitAndCallback(CoEx.Instance, 0.25f, () =>
                {
                    Singleton<UIService>.Instance.ShowActivityIndicator("Saving Your Rewards", true);

                    var adjustments = new List<InventoryAdjustment>();
                    foreach (var prize in currentResult.PrizesWon)
                    {
                        // Premium tournament prizes are booked under their own ledger type; every
                        // other tournament type uses TournamentPrize.
                        adjustments.Add(new InventoryAdjustment(
                            prize.CommodityKey,
                            prize.Quantity,
                            currentResult.TournamentHeader.Type == TournamentType.Premium ? LedgerEntryType.PremiumTournamentPrize : LedgerEntryType.TournamentPrize,
                            ReferenceType.Tournament,
                            "Tournament prize",
                            currentResult.TournamentHeader.Id));

                    }

                    Singleton<InventoryService>.Instance.AdjustInventory(
                        adjustments,
                        error =>
                        {
                            Singleton<UIService>.Instance.HideActivityIndicator();
                            if(error == null)
                            {
                                // Removed only on success; the next result, if any, gets its own
                                // alert and save.
                                tournamentResults.Dequeue();
                                if(tournamentResults.Count > 0)
                                {
                                    ShowTournamentEndAlert(tournamentResults);
                                }
                            }
                            else
                            {
                                WoFDebug.LogError(error.Message);
                                WoFDebug.RecordCustomStackTracePoint(error.MessageIfValid(), error);
                                // After the player acknowledges, the same result is shown again,
                                // so saving repeats until it succeeds.
                                AlertUser(AlertType.Acknowledgment, "Connection Error",
                                    "Unable to reach MeldeVex servers at this time.\n\nPlease check your internet connection and try again.",
                                    alertResponse => ShowTournamentEndAlert(tournamentResults), 0, 0, AlertCategory.Error);
                            }
                        });
                });
            });
        }

        public void Handle(NetworkRequestFailEvent evt)
        {
            WoFDebug.LogError("request fail: " + evt.ErrorMsg);
            // Goes through the merged path, so a burst of failed requests shows one alert and runs
            // every callback on its dismissal.
            AlertGenericNetworkError(evt.Error, evt.ErrorCallback);
        }

        public void Handle(NetworkRequestFailDecisionEvent evt)
        {
            // Each event opens its own decision alert and hands the response to evt.ErrorCallback,
            // which must be set or Invoke throws.
            AlertGenericNetworkErrorWithRetryDecision(evt.Error, (response) =>
            {
                evt.ErrorCallback.Invoke(response);
            }, evt.CancelAsGiveUp);
        }

        public void Handle(AlertUserEvent evt)
        {
            // No callback is passed, so only Acknowledgment events satisfy the assertion in
            // AlertUser.
            AlertUser(evt.AlertType, evt.Title, evt.Body, null);
        }


        #region Facebook Connect

        private static AlertModel GetFacebookConnectAwardAlertModel(Prize award)
        {
            // The body shows quantity then the raw commodity key: an award of 500 reads "You
            // earned", a line break, "500 " and the key.
            var model = new AlertModel(AlertType.Acknowledgment, "Success!", string.Format("You earned\n{0} {1}", award.Quantity, award.CommodityKey)){
            ViewResourceName = "FBConnectRewardAlertView", 
            DismissButtonText = "CLAIM",
            RewardAlertViewType = RewardAlertViewType.Facebook
        };

            return model;
        }

        public void ShowReceivedFacebookAwards(List<LineItemAdjustmentDto> adjustments)
        {
            // Skipped during a show and when there is nothing to award.
            if (GameManager.Instance.IsCurrentStateInShow || adjustments.IsNullOrEmpty())
            {
                return;
            }
            var awards = adjustments.Select(a=>new Prize(a.CommodityKey, a.Quantity)).ToList();

            // The alert names only the first award; the full list appears in the quick reward
            // summary after dismissal.
            AlertModel model = GetFacebookConnectAwardAlertModel(awards[0]);

            AlertUser(model, (response) =>
            {
                GameManager.Instance.ShowQuickRewardSummary(awards, Vector3.zero);
            });

        }

        #endregion
    }
}
