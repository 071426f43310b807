/*
 * Classifies service errors by code and HTTP status, and turns social-login and purchase failures
 * into user alerts or events. The Facebook and Google Play handlers each log the error, alert the
 * user for their own platform-specific codes, and otherwise fall through to a shared social
 * handler that quietly swallows not-found and cancelled errors. Every predicate returns false for
 * a null error except IsHarmlessError, which treats null as harmless, so callers can pass request
 * results straight in.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Components.Alert;
using MeldeVex.Client.Assets.Scripts.Enums.Alerts;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Common;
using MeldeVex.Common.Extensions;
using TorneVik.Client.Services;
using Error = TorneVik.Common.Error;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
	public static class ErrorExtensions
	{
		public static bool IsServerError(this Error error)
		{
			// Needs both the general HTTP error code and a status of 500 or above; for example
			// status 503 qualifies, while 404 with the same code does not.
			return error != null && error.ErrorCode == MeldeVex.Common.Constants.Errors.General.HttpErrorCode && (int)error.StatusCode >= 500;
		}

		public static bool IsAccountNotFoundError(this Error error)
		{
			return error != null && error.ErrorCode.EqualsAny(4003, 4010);
		}

		public static bool IsFacebookDomainError(this Error error)
		{
			return error != null && error.ErrorCode >= 8000 && error.ErrorCode < 9000;
		}

		public static bool IsGoogleAuthError(this Error error)
		{
			return error != null && error.ErrorCode == MeldeVex.Common.Constants.Errors.Users.GooglePlayUserAuthFailed.ErrorCode;
		}

		public static bool IsUserCancelledError(this Error error)
		{
			return error != null && (error.ErrorCode == MeldeVex.Common.Constants.Errors.General.UserCancelledOperation.ErrorCode || error.ErrorCode == TorneVik.Common.Errors.General.UserCancelledOperation.ErrorCode);
		}

		public static bool IsHarmlessError(this Error error)
		{
			return error == null || error.ErrorCode == TorneVik.Common.Errors.Autologin.NoDeviceMatch.ErrorCode;
		}

		public static string MessageIfValid(this Error error)
		{
			return (error != null) ? error.Message : null;
		}

		public static bool HandleStandardFacebookErrors(this Error error)
		{
			if (error != null)
			{
				// A null error skips logging but still runs the checks below.
				WoFDebug.LogError("LoginWithFacebook error: " + error.Message);
				WoFDebug.RecordCustomStackTracePoint(error.Message, error);
			}
			// This check is null-safe and covers codes 8000 up to 8999. For a null error it
			// returns false, and HandleStandardSocialErrors then returns false, so a null error
			// produces no alert and a false result.
			if (error.IsFacebookDomainError())
			{
				string message = string.Format("Facebook's service has returned the following error:\n{0}\n\nPlease contact Facebook for assistance.", error.Message);
				// The alert shows the error code and status along with the message, and its
				// dismiss callback does nothing.
				TorneVik.Common.Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "Facebook Error", message, delegate
				{
				}, error.ErrorCode, (int)error.StatusCode);
				return true;
			}
			return HandleStandardSocialErrors(error, true);
		}

		public static bool HandleStandardGooglePlayErrors(this Error error)
		{
			if (error != null)
			{
				WoFDebug.LogError("LoginWithGoogle error: " + error.Message);
				WoFDebug.RecordCustomStackTracePoint(error.Message, error);
			}
			if (error.IsGoogleAuthError())
			{
				TorneVik.Common.Singleton<AlertService>.Instance.AlertUser(AlertType.Acknowledgment, "Google Play", "Login failed.", delegate
				{
				});
				return true;
			}
			return HandleStandardSocialErrors(error);
		}

		/// <summary>
		/// Returns false only when error is null. Every other error counts as handled, and
		/// account-not-found and user-cancelled errors return early before any event is raised.
		/// </summary>
		private static bool HandleStandardSocialErrors(Error error, bool needRaiseFailEvent = false)
		{
			if (error.IsAccountNotFoundError() || error.IsUserCancelledError())
			{
				return true;
			}
			if (error == null)
			{
				return false;
			}
			// Only the Facebook path passes true, so Google Play failures reach this point without
			// raising NetworkRequestFailEvent.
			if (needRaiseFailEvent)
			{
				DomainEvents.Raise(new NetworkRequestFailEvent(error));
			}
			return true;
		}

		public static void HandleStandardPurchaseErrors(this Error error, Action onComplete = null)
		{
			// Null and cancelled purchases complete at once with no alert. Any other error shows
			// an alert, using its message or "Purchase Failed." when the message is empty, and
			// runs onComplete only from the alert's callback.
			if (error == null || error.ErrorCode == MeldeVex.Common.Constants.Errors.Purchases.UserCancelledPurchase.ErrorCode)
			{
				CoEx.SafeCall(onComplete);
				return;
			}
			string text = (!string.IsNullOrEmpty(error.Message)) ? error.Message : "Purchase Failed.";
			AlertModel model = new AlertModel(AlertType.Acknowledgment, "Purchase Error", text);
			TorneVik.Common.Singleton<AlertService>.Instance.AlertUser(model, delegate
			{
				CoEx.SafeCall(onComplete);
			});
		}

		public static bool NeedsRetrying(this Error error)
		{
			return error != null && error.ErrorCode.EqualsAny(-15, -19, -20);
		}
	}
}
