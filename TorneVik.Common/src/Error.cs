using System.Net;
using ProtoBuf;

namespace TorneVik.Common
{
    /// <summary>
    /// An error code, its message and the HTTP status it maps to. The catalogue in Errors holds
    /// shared instances, so callers compare them by reference.
    /// </summary>
    [ProtoContract]
    public class Error
    {
        public Error()
        {
        }

        public Error(int errorCode, string message, HttpStatusCode statusCode)
        {
            ErrorCode = errorCode;
            Message = message;
            StatusCode = statusCode;
        }

        public Error(int errorCode, string message, HttpStatusCode statusCode, string stackTrace)
            : this(errorCode, message, statusCode)
        {
            StackTrace = stackTrace;
        }

        public Error(Error error)
            : this(error.ErrorCode, error.Message, error.StatusCode, error.StackTrace)
        {
        }

        [ProtoMember(1)]
        public int ErrorCode { get; set; }

        [ProtoMember(2)]
        public string Message { get; set; }

        [ProtoMember(3)]
        public HttpStatusCode StatusCode { get; set; }

        [ProtoMember(4)]
        public string StackTrace { get; set; }
    }
}
