/*
 * Reads the message and the numeric code from a pusher:error event whose Data is already a
 * dictionary.
 */
using System.Collections.Generic;

namespace TorneVik.Client.Services
{
    internal class ErrorEvent
    {
        public const string EventName = "pusher:error";

        public string Message { get; }
        public ErrorCode ErrorCode { get; }

        public ErrorEvent(PusherEvent evt)
        {
            var data = (Dictionary<string, object>)evt.Data;
            Message = (string)data["message"];

            // A null code leaves ErrorCode at its default value.
            if (data["code"] != null)
            {
                ErrorCode = (ErrorCode)System.Convert.ToInt32(data["code"]);
            }
        }
    }
}
