/*
 * Event describing a failed network request through a display message, an error and an optional
 * callback, all set once by the constructors through Init.
 */
using System;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Common;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Networking
{
	[Obsolete]
	public class NetworkRequestFailEvent : IDomainEvent
	{
		public NetworkRequestFailEvent(Error error, Action callback = null)
		{
			Init(error.MessageIfValid(), error, callback);
		}

		public NetworkRequestFailEvent(string msg = null, Error error = null, Action callback = null)
		{
			Init(msg, error, callback);
		}

		public Error Error { get; private set; }
		public string ErrorMsg { get; private set; }
		public Action ErrorCallback { get; private set; }
		public bool RetryOrGiveUp { get; private set; }

		/// <summary>
		/// The message is chosen in order: explicit msg, then error.Message, then "Connection
		/// Error". A null error is replaced by the general networking error, so subscribers get
		/// that constant instead of null.
		/// </summary>
		void Init(string msg = null, Error error = null, Action callback = null)
		{
			if(msg != null)
			{
				ErrorMsg = msg;
			}
			else if(error != null)
			{
				ErrorMsg = error.Message;
			}
			else
			{
				ErrorMsg = "Connection Error";
			}

			ErrorCallback = callback;

			Error = error ?? MeldeVex.Common.Constants.Errors.General.NetworkingError;
		}
	}
}
