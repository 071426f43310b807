/*
 * Routes log calls by level: Error and Fatal become error logs, Warn becomes a warning, and every
 * other level becomes a plain log, each passing the optional Unity object as context.
 */
using System;
using UnityEngine;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    /// <summary>
    /// Sends TorneVik.Common log messages to WoFDebug. IsEnabled is always true, so filtering is
    /// left to WoFDebug.
    /// </summary>
    public class CommonLogger : TorneVik.Common.ILogger
    {
        private readonly UnityEngine.Object _context;

        /// <summary>
        /// A null context logs without an associated object.
        /// </summary>
        public CommonLogger(UnityEngine.Object context = null)
        {
            _context = context;
        }

        public bool IsEnabled(LogLevel level)
        {
            return true;
        }

        public void Log(LogLevel level, string message)
        {
            switch (level)
            {
                case LogLevel.Error:
                case LogLevel.Fatal:

                WoFDebug.LogError(message, _context);
                break;

                case LogLevel.Warn:

                WoFDebug.LogWarning(message, _context);
                break;

                default:

                WoFDebug.Log(message, _context);
                break;
            }
        }
    }
}
