/*
 * Extension overloads give any ILogger a shorthand for each level (Trace, Debug, Info, Warn,
 * Error, Fatal), plus a Log family that takes the level as an argument. Every overload ends in the
 * logger's own Log(level, message) call. Overloads that have to build text first ask IsEnabled, so
 * no string is built for a level that is off. Those overloads join a message with an exception,
 * run string.Format, or call ToString on an object. The plain-string and exception-only overloads
 * pass their text on without that check. LogManager is one process-wide instance, and GetLogger
 * returns real loggers only once its Factory is set; before that, callers get a silent logger.
 */
using System;

namespace TorneVik.Common
{
    public static class LoggerExtensions
    {
        /// <summary>
        /// The text is passed straight through with no IsEnabled check. A call with one string
        /// argument binds here rather than to the params overload, because C# prefers a method that
        /// applies without expanding params.
        /// </summary>
        public static void Log(this ILogger logger, LogLevel level, string message)
        {
            logger.Log(level, message);
        }

        /// <summary>
        /// The exception's ToString supplies its type, message and stack trace, and it is built
        /// even when the level is off.
        /// </summary>
        public static void Log(this ILogger logger, LogLevel level, Exception exception)
        {
            logger.Log(level, exception.ToString());
        }

        /// <summary>
        /// The text is the message, then " - ", then the exception text: "Save failed" with an
        /// IOException gives "Save failed - System.IO.IOException: ...". A null exception joins as
        /// empty text. An Exception passed as the second argument picks this overload over the
        /// params one, since Exception is a closer match than object.
        /// </summary>
        public static void Log(this ILogger logger, LogLevel level, string message, Exception exception)
        {
            if (logger.IsEnabled(level))
            {
                message = message + " - " + exception;
                logger.Log(level, message);
            }
        }

        /// <summary>
        /// Formatting waits until IsEnabled passes. For example, ("{0} of {1}", 3, 5) logs "3 of
        /// 5". A placeholder index past the argument count makes string.Format throw
        /// FormatException, but only on an enabled level.
        /// </summary>
        public static void Log(this ILogger logger, LogLevel level, string format, params object[] args)
        {
            if (logger.IsEnabled(level))
            {
                var message = string.Format(format, args);
                logger.Log(level, message);
            }
        }

        /// <summary>
        /// Builds the same text behind the same guard as Log(level, message, exception).
        /// </summary>
        public static void LogException(this ILogger logger, LogLevel level, string message, Exception exception)
        {
            if (logger.IsEnabled(level))
            {
                message = message + " - " + exception;
                logger.Log(level, message);
            }
        }

        /// <summary>
        /// The object's ToString runs only for an enabled level, so an expensive ToString costs
        /// nothing while the level is off.
        /// </summary>
        public static void Log(this ILogger logger, LogLevel level, object value)
        {
            if (logger.IsEnabled(level))
            {
                var message = value.ToString();
                logger.Log(level, message);
            }
        }

        /// <summary>
        /// The Trace family has the same six shapes as Log, with the level fixed to LogLevel.Trace.
        /// Here too, the string and exception-only forms are the unguarded ones.
        /// </summary>
        public static void Trace(this ILogger logger, string message)
        {
            logger.Log(LogLevel.Trace, message);
        }

        public static void Trace(this ILogger logger, Exception exception)
        {
            logger.Log(LogLevel.Trace, exception.ToString());
        }

        public static void Trace(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Trace))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Trace, message);
            }
        }

        public static void Trace(this ILogger logger, string format, params object[] args)
        {
            if (logger.IsEnabled(LogLevel.Trace))
            {
                var message = string.Format(format, args);
                logger.Log(LogLevel.Trace, message);
            }
        }

        public static void TraceException(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Trace))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Trace, message);
            }
        }

        public static void Trace(this ILogger logger, object value)
        {
            if (logger.IsEnabled(LogLevel.Trace))
            {
                var message = value.ToString();
                logger.Log(LogLevel.Trace, message);
            }
        }

        /// <summary>
        /// Mirrors the Trace family with LogLevel.Debug, including the unguarded string and
        /// exception-only forms.
        /// </summary>
        public static void Debug(this ILogger logger, string message)
        {
            logger.Log(LogLevel.Debug, message);
        }

        public static void Debug(this ILogger logger, Exception exception)
        {
            logger.Log(LogLevel.Debug, exception.ToString());
        }

        public static void Debug(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Debug))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Debug, message);
            }
        }

        public static void Debug(this ILogger logger, string format, params object[] args)
        {
            if (logger.IsEnabled(LogLevel.Debug))
            {
                var message = string.Format(format, args);
                logger.Log(LogLevel.Debug, message);
            }
        }

        public static void DebugException(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Debug))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Debug, message);
            }
        }

        public static void Debug(this ILogger logger, object value)
        {
            if (logger.IsEnabled(LogLevel.Debug))
            {
                var message = value.ToString();
                logger.Log(LogLevel.Debug, message);
            }
        }

        /// <summary>
        /// Mirrors the Trace family with LogLevel.Info.
        /// </summary>
        public static void Info(this ILogger logger, string message)
        {
            logger.Log(LogLevel.Info, message);
        }

        public static void Info(this ILogger logger, Exception exception)
        {
            logger.Log(LogLevel.Info, exception.ToString());
        }

        public static void Info(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Info))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Info, message);
            }
        }

        public static void Info(this ILogger logger, string format, params object[] args)
        {
            if (logger.IsEnabled(LogLevel.Info))
            {
                var message = string.Format(format, args);
                logger.Log(LogLevel.Info, message);
            }
        }

        public static void InfoException(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Info))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Info, message);
            }
        }

        public static void Info(this ILogger logger, object value)
        {
            if (logger.IsEnabled(LogLevel.Info))
            {
                var message = value.ToString();
                logger.Log(LogLevel.Info, message);
            }
        }

        /// <summary>
        /// Mirrors the Trace family with LogLevel.Warn.
        /// </summary>
        public static void Warn(this ILogger logger, string message)
        {
            logger.Log(LogLevel.Warn, message);
        }

        public static void Warn(this ILogger logger, Exception exception)
        {
            logger.Log(LogLevel.Warn, exception.ToString());
        }

        public static void Warn(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Warn))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Warn, message);
            }
        }

        public static void Warn(this ILogger logger, string format, params object[] args)
        {
            if (logger.IsEnabled(LogLevel.Warn))
            {
                var message = string.Format(format, args);
                logger.Log(LogLevel.Warn, message);
            }
        }

        public static void WarnException(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Warn))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Warn, message);
            }
        }

        public static void Warn(this ILogger logger, object value)
        {
            if (logger.IsEnabled(LogLevel.Warn))
            {
                var message = value.ToString();
                logger.Log(LogLevel.Warn, message);
            }
        }

        /// <summary>
        /// Mirrors the Trace family with LogLevel.Error.
        /// </summary>
        public static void Error(this ILogger logger, string message)
        {
            logger.Log(LogLevel.Error, message);
        }

        public static void Error(this ILogger logger, Exception exception)
        {
            logger.Log(LogLevel.Error, exception.ToString());
        }

        public static void Error(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Error))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Error, message);
            }
        }

        public static void Error(this ILogger logger, string format, params object[] args)
        {
            if (logger.IsEnabled(LogLevel.Error))
            {
                var message = string.Format(format, args);
                logger.Log(LogLevel.Error, message);
            }
        }

        public static void ErrorException(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Error))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Error, message);
            }
        }

        public static void Error(this ILogger logger, object value)
        {
            if (logger.IsEnabled(LogLevel.Error))
            {
                var message = value.ToString();
                logger.Log(LogLevel.Error, message);
            }
        }

        /// <summary>
        /// Mirrors the Trace family with LogLevel.Fatal.
        /// </summary>
        public static void Fatal(this ILogger logger, string message)
        {
            logger.Log(LogLevel.Fatal, message);
        }

        public static void Fatal(this ILogger logger, Exception exception)
        {
            logger.Log(LogLevel.Fatal, exception.ToString());
        }

        public static void Fatal(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Fatal))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Fatal, message);
            }
        }

        public static void Fatal(this ILogger logger, string format, params object[] args)
        {
            if (logger.IsEnabled(LogLevel.Fatal))
            {
                var message = string.Format(format, args);
                logger.Log(LogLevel.Fatal, message);
            }
        }

        public static void FatalException(this ILogger logger, string message, Exception exception)
        {
            if (logger.IsEnabled(LogLevel.Fatal))
            {
                message = message + " - " + exception;
                logger.Log(LogLevel.Fatal, message);
            }
        }

        public static void Fatal(this ILogger logger, object value)
        {
            if (logger.IsEnabled(LogLevel.Fatal))
            {
                var message = value.ToString();
                logger.Log(LogLevel.Fatal, message);
            }
        }
    }

    /// <summary>
    /// Reached only through Instance; the private constructor means no second manager can be
    /// created from outside.
    /// </summary>
    public class LogManager
    {
        /// <summary>
        /// Stands in for a real logger. IsEnabled is false for every level, so the guarded
        /// overloads skip all text building, and Log discards whatever the unguarded overloads
        /// send.
        /// </summary>
        private class NullLogger : ILogger
        {
            public bool IsEnabled(LogLevel level)
            {
                return false;
            }

            public void Log(LogLevel level, string message)
            {
                
            }
        }

        public static readonly LogManager Instance = new LogManager();

        private static readonly NullLogger NullLoggerInstance = new NullLogger();

        /// <summary>
        /// A logger obtained while this is still null stays silent after Factory is set, because
        /// GetLogger is not re-run for loggers a caller already holds.
        /// </summary>
        public ILoggerFactory Factory { get; set; }
        public LogLevel LogLevel { get; set; }

        private LogManager()
        {
        }

        /// <summary>
        /// context goes to the factory unchanged, null included. A factory that returns null also
        /// yields the null logger, so this method never returns null.
        /// </summary>
        public ILogger GetLogger(string context = null)
        {
            return Factory?.GetLogger(context) ?? NullLoggerInstance;
        }
    }
}
