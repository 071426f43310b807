/*
 * Event carrying a network error and the callback that receives the user's alert response, so a
 * handler can offer Try Again. The constructor asserts that the callback is present, and
 * CancelAsGiveUp defaults to false.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Services.Alert;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Networking
{
	public class NetworkRequestFailDecisionEvent : IDomainEvent
	{
		public NetworkRequestFailDecisionEvent(Error error, Action<IAlertResponse> callback, bool cancelAsGiveUp = false)
		{
			Error = error;
			
			WoFDebug.Assert(callback != null, "Must have callback implementation for if user wants to Try Again!");
			
			ErrorCallback = callback;

			CancelAsGiveUp = cancelAsGiveUp;
		}

		public Error Error { get; private set; }

		public Action<IAlertResponse> ErrorCallback { get; private set; }

		public bool CancelAsGiveUp { get; private set; }
	}
}
