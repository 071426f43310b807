/*
 * Exception that carries an ErrorCode alongside its message, so callers can branch on the code
 * instead of the text.
 */
using System;


namespace TorneVik.Client.Services
{
    internal class PusherException : Exception
    {
        public ErrorCode ErrorCode { get; }

        public PusherException(string message, ErrorCode errorCode)
            : base(message)
        {
            ErrorCode = errorCode;
        }
    }
}
