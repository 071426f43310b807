using System;
using UnityEngine;

namespace Cymetec
{
    /// <summary>
    /// Exception raised when a method is attempting to use the AnalyticsService, but hasn't been initialized yet.
    /// </summary>
    public class NotInitializedException : UnityException
    {
        /// <summary>
        /// Raised when the analytics service is used before it has been set up.
        /// </summary>
        public NotInitializedException() : base()
        {
        }

        public NotInitializedException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Exception raised when passing extra info with an unsupported data type.
    /// </summary>
    public class InvalidExtraInfoTypeException : UnityException
    {
        /// <summary>
        /// Raised when extra info holds a value of a type that is not supported.
        /// </summary>
        public InvalidExtraInfoTypeException() : base()
        {
        }

        public InvalidExtraInfoTypeException(string message) : base(message)
        {
        }
    }
}
