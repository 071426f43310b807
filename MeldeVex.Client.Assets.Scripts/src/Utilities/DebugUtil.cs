using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
    public static class DebugUtil
    {
        #region Constants

        // Unity cuts off max log char output around 16k
        public const int MaxCharsPerLog = 10000;
        
        #endregion

        #region Debug Logger

        public static void Log(string text, UnityEngine.Object context = null)
        {
            WoFDebug.Log(text, context);
        }

        public static void FLog(string text, params object[] args)
        {
             Log(text.FormatText(args));
        }

        public static void FLogContext(string text, UnityEngine.Object context, params object[] args)
        {
            Log(text.FormatText(args),context);
        }
        
        #endregion


        /// <summary>
        /// Use for logging big blobs of information over multiple lines.
        /// The lines are logged in chunks of at most MaxCharsPerLog characters, since Unity
        /// truncates longer output.
        /// </summary>
        /// <param name="lines">Loop over all the lines of output, logging every MaxCharsPerLog</param>
        public static void SafeLog(IEnumerable<string> lines, UnityEngine.Object context = null)
        {
            StringBuilder allText = new StringBuilder();
            int lineLength = 0;
            foreach (string s in lines)
            {
                // A chunk is flushed before the line that would reach the limit. Newlines are not
                // counted, and one line longer than the limit is still logged whole.
                if (lineLength + s.Length >= MaxCharsPerLog)
                {
                    Log(allText.ToString(), context);
                    lineLength = 0;
                    allText = new StringBuilder();
                }
                allText.Append(s);
                allText.AppendLine();
                lineLength += s.Length;
            }
            // The remainder is always logged, so empty input logs an empty string.
            Log(allText.ToString(), context);
        }

        public static void ManualStackTrace()
        {
            string trace = Environment.StackTrace;
            int index = 0;
            while (index < trace.Length)
            {
                // The last chunk takes whatever is left. For example, a 25000-character trace logs
                // as 10000, 10000 and 5000.
                int charsToPrint = index + MaxCharsPerLog < trace.Length ? MaxCharsPerLog : trace.Length - index;
                string manualStackTrace = trace.Substring(index, charsToPrint);
                index += charsToPrint;
                WoFDebug.Log(manualStackTrace);
            }   
        }
    }
}
