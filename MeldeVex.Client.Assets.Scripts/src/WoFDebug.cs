/*
 * Static facade for logging, assertions and crash reporting. Errors, breadcrumbs, failed
 * assertions and formatted dictionaries are written as text to the Crashlytics custom log, and
 * handled exceptions go to Crashlytics.RecordHandledException. Network failures that carry a
 * non-zero error or status code are sent to the AnalyticsService singleton. Helpers also turn
 * dictionaries, sequences and the current stack trace into strings, and extension methods are
 * offered on object and string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Services.Analytics;
using TorneVik.Common;
using Debug = UnityEngine.Debug;
using SuppressMessageAttribute = System.Diagnostics.CodeAnalysis.SuppressMessageAttribute;

/// <summary>
/// "Wrapper" for Debug class, so that we have the ability to turn off
/// debug code easily.
/// </summary>
public static class WoFDebug
{
    #region Constants
    /// <summary>
    /// Default number of entries GetStackTrace drops from the top of Environment.StackTrace.
    /// </summary>
    public const int DebugLogStackTraceLevels = 4;
    public const int FakeExceptionStackTraceLevels = 3;

    #endregion

    #region Public Properties

    public static bool isDebugBuild { get { return Debug.isDebugBuild; } }

    #endregion

    #region availability of debug write

    /// <summary>
    /// Logs a message to the Unity Console.
    /// </summary>
    /// <param name="message">Message.</param>
    /// <param name="context">Context.</param>
    public static void Log(object message, UnityEngine.Object context = null)
    {
    }

    public static void Log(object message, Color color, UnityEngine.Object context = null)
    {
    }

    public static void LogFormatted(object message, params object[] args)
    {
    }

    public static void LogDebugMenu(object message)
    {
    }

    public static void LogDebugMenuFormatted(object message, params object[] args)
    {
    }

    public static void LogError(object message, UnityEngine.Object context = null)
    {
        // ToString is called on message, so a null message throws NullReferenceException.
        Crashlytics.SetCustomLog(message.ToString());
    }

    public static void LogErrorFormatted(object message, params object[] args)
    {
        // The format arguments are expanded into the template before it reaches the crash log. A
        // message without arguments is logged as it is, so braces in a prebuilt text never throw.
        Crashlytics.SetCustomLog(args != null && args.Length > 0 ? string.Format(message.ToString(), args) : message.ToString());
    }

    /// <summary>
    /// Example: ErrorCode 12 with Message "Timeout" gives "12 - Timeout ", then a newline and the
    /// error's stack trace.
    /// </summary>
    public static void LogCommonError(Error error, UnityEngine.Object context = null)
    {
        // log our response error message to crashlytics
        var errorMessage = string.Format("{0} - {1} \n {2}", error.ErrorCode, error.Message, error.StackTrace);
        Crashlytics.SetCustomLog(errorMessage);
    }
    
    /// <summary>
    /// Same layout as the overload above, with the request URL and "Error code" added in front.
    /// </summary>
    public static void LogCommonError(string urlString, Error error, UnityEngine.Object context = null)
    {
        // log our response error message to crashlytics
        var errorMessage = string.Format("Response Error from:\n{0}:\nError code {1} - {2} \n {3}",
            urlString, error.ErrorCode, error.Message, error.StackTrace);
        Crashlytics.SetCustomLog(errorMessage);
    }

    public static void LogWarning(object message, UnityEngine.Object context = null)
    {
    }

    public static void LogWarningFormatted(object message, params object[] args)
    {

    }

    #endregion

    #region object inspection methods

    /// <summary>
    /// Logs just the contents of a class, using its ToString method
    /// </summary>
    /// <param name="obj">The object to log.</param>
    /// <param name="header">additional message to go before contents</param>
    public static void LogSelf(this object obj, string header = null)
    {
    }

    public static void LogWarningSelf(this object obj, string header = null)
    {
    }

    public static void LogErrorSelf(this object obj, string header = null)
    {
    }

    public static void SetCrashReportKey(string key, object value)
    {
        // The pair is stored by Crashlytics and attached to later crash reports.
        Crashlytics.SetCustomKey(key, value);
    }

    public static void LeaveBreadcrumb(object message, UnityEngine.Object context = null)
    {
        // The prefix separates breadcrumbs from error text in the same custom log.
        var fullMessage = "Breadcrumb: " + message;
        Crashlytics.SetCustomLog(fullMessage);
    }

    public static void LogException(System.Exception exception, UnityEngine.Object context = null)
    {
        // The exception is handed to Crashlytics and not rethrown, so the caller keeps running.
        Crashlytics.RecordHandledException(exception);
    }
    #endregion

    #region object formatting methods

    #region Dictionaries

    public static void LogDictionary<TKey, TValue>(IDictionary<TKey, TValue> dictionary, UnityEngine.Object context = null, LogType logType = LogType.Log)
    {
        // Whatever logType is given, the text goes to the Crashlytics custom log.
        var str = DictionaryToString(dictionary);
        Crashlytics.SetCustomLog(str.ToString());
    }

    public static string DictionaryToString<TKey, TValue>(IDictionary<TKey, TValue> dictionary)
    {
        // The header names both generic arguments, for example "Dictionary<System.String,
        // System.Int32>", followed by a newline.
        var str = string.Format("Dictionary<{0}, {1}>\n", typeof(TKey), typeof(TValue));
        str += DictionaryContentToString(dictionary);
        return str;
    }

    /// <summary>
    /// format receives the key as {0} and the value as {1}. An empty dictionary produces an empty
    /// string.
    /// </summary>
    public static string DictionaryContentToString<TKey, TValue>(IDictionary<TKey, TValue> dictionary, string format = "KEY: {0} = VALUE: {1}\n")
    {
        var str = new StringBuilder();
        foreach (var pair in dictionary)
        {
            str.AppendFormat(format, pair.Key, pair.Value);
        }

        return str.ToString();
    }

    #endregion

    #region Lists

    public static void LogList<T>(IEnumerable<T> list)
    {
        // The default formatter calls ToString on each item, so a null item throws.
        LogList(list, arg => arg.ToString());
    }

    public static void LogList<T>(IEnumerable<T> list, Func<T, string> toStringFunc)
    {
        Log(ListToString(list, toStringFunc));
    }

    public static string ListToString<T>(IEnumerable<T> list)
    {
        return ListToString(list, arg => arg.ToString());
    }

    public static string ListToString<T>(IEnumerable<T> list, Func<T, string> toStringFunc)
    {
        // A null sequence returns "(null)" instead of throwing.
        if (list == null)
        {
            return "(null)";
        }

        var str = new StringBuilder();
        // The first line is the sequence's own ToString, and then each item gets a numbered line
        // starting at 0. Example: items "a" and "b" give that first line, then "0. a" and "1. b".
        // An empty sequence gives only the first line.
        str.Append(list.ToString());

        var i = 0;
        foreach (var item in list)
        {
            str.AppendLine();
            str.AppendFormat("{0}. {1}", i, toStringFunc(item));

            ++i;
        }

        return str.ToString();
    }

    #endregion

    #endregion

    #region Asserts

    /// <summary>
    /// A failed assertion only writes to the error log; execution continues.
    /// </summary>
    public static void Assert(bool condition)
    {
        if (!condition)
        {
            HandleFailedAssertion();
        }
    }

    public static void Assert(bool condition, string message)
    {
        if (!condition)
        {
            HandleFailedAssertion(message);
        }
    }

    public static void AssertFormatted(bool condition, string message, params object[] args)
    {
        if (!condition)
        {
            // string.Format runs only when the condition fails, so passing calls do no formatting.
            HandleFailedAssertion(string.Format(message, args));
        }
    }

    private static void HandleFailedAssertion(string message = null)
    {
        // When no message is given, the text ends right after "Assertion Failed: ".
        LogError("Assertion Failed: " + message);
        
    }

    public static void ThrowException(string message)
    {
    }

    #endregion

    #region CrashReporting and StackTrace

    public static void ReportException(string message)
    {
        // The exception is written to Unity's console log; it is not thrown and not sent to
        // Crashlytics.
        Debug.LogException(new System.Exception(message));
    }

    /// <summary>
    /// Get a nicely formatted stack trace removing DebugLog method lines.
    /// </summary>
    /// <returns>'The stack trace.</returns>
    public static string GetStackTrace(int levelsToRemove = DebugLogStackTraceLevels)
    {
        var stackTrace = Environment.StackTrace;

        // Splitting on each character of Environment.NewLine turns a two-character "\r\n" break
        // into an empty entry between lines, and Skip counts those empty entries as levels too.
        var lines = stackTrace.Split(Environment.NewLine.ToCharArray()).Skip(levelsToRemove).ToArray();

        // The kept lines are joined again, and a newline is added at the end.
        return String.Format("{0}{1}", String.Join(Environment.NewLine, lines), Environment.NewLine);
    }
    #endregion

    #region File Writing and Sharing

    public static void WriteToLog(object message, LogType logType)
    {
    }
    #endregion

    #region crash reporting

    public static void RecordCustomStackTracePoint(string message, Error error)
    {
        // A null error goes to the overload with both codes at 0, which records nothing.
        if (error == null)
        {
            RecordCustomStackTracePoint(message);
            return;
        }

        // StatusCode is cast to int before it is passed on.
        RecordCustomStackTracePoint(message, error.ErrorCode, (int)error.StatusCode);
    }

    public static void RecordCustomStackTracePoint(string message, int errorCode = 0, int statusCode = 0)
    {
      // only record if we have an error 
      if (errorCode != 0 || statusCode != 0)
      {
          // The service is fetched only when a code is non-zero. For example, errorCode 0 with
          // statusCode 500 is still tracked.
          var analyticsService = Singleton<AnalyticsService>.Instance;
          analyticsService.TrackNetworkError(message, errorCode, statusCode);
      }
    }

    #endregion

    #region pausing editor

    public static void PauseEditorIf(bool condition, object message = null, UnityEngine.Object context = null)
    {
    }

    public static void PauseEditor(object message = null, UnityEngine.Object context = null)
    {
    }

    #endregion

    #region Utility Methods

    /// <summary>
    /// Both overloads return the text unchanged, whichever color is passed.
    /// </summary>
    public static string ColorText(this string text, Color color)
    {
        return text;
    }

    public static string ColorText(this string text, string colorText)
    {
        return text;
    }

    static string GetLogSelfString(object obj, string header)
    {
        // A null header adds nothing; otherwise the header is followed by a colon and a newline
        // before the ObjectDumper output.
        header = header == null ? string.Empty : header + ":\n";
        return header + ObjectDumper.Dump(obj);
    }

    #region Visualizers

    /// <summary>
    /// Draws a 3d line by raycast from the midpoint of start-end
    /// from origin-dir to hit point
    /// </summary>
    /// <param name="start">Start point.</param>
    /// <param name="end">End point.</param>
    /// <param name="col">Color of line. Default is White.</param>
    /// <param name="duration">Duration of line in seconds. 0 is 1 frame.</param>
    /// <param name="velocity">Velocity of line attached to initial start and end</param>
    /// <param name="depthTest">If set to <c>true</c> depth test.</param>
    public static void DrawLine(Vector3 start, Vector3 end,
        Color? color = null, float duration = 0f, Vector3? velocity = null, bool depthTest = false)
    {
    }

    /// <summary>
    /// Draws a 3d ray by raycast from origin-direction provided
    /// origin-direction
    /// </summary>
    /// <param name="start">Start point.</param>
    /// <param name="end">End point.</param>
    /// <param name="col">Color of line. Default is White.</param>
    /// <param name="duration">Duration of line in seconds. 0 is 1 frame.</param>
    public static void DrawRay(Vector3 start, Vector3 dir, Color? color = null, float duration = 0f, Vector3? velocity = null, bool depthTest = false)
    {
    }

    public static void DrawBounds(Bounds bounds, Color? color = null, float duration = 0f, Vector3? velocity = null, float? outwardVelocity = null)
    {
    }

    static Vector3? DrawLineVelocityHelper(Vector3? velocity, float? relativeVelocity, Vector3 direction)
    {
        // The result is null only when neither velocity is given. Otherwise it is the absolute
        // velocity plus relativeVelocity times direction; for example (1,0,0) with 2 and (0,1,0)
        // gives (1,2,0).
        if (!velocity.HasValue && !relativeVelocity.HasValue)
        {
            return null;
        }

        var result = Vector3.zero;

        if (velocity != null)
        {
            result = velocity.Value;
        }

        if (relativeVelocity != null)
        {
            result += relativeVelocity.Value * direction;
        }

        return result;
    }

    public static void DrawShape(Vector3[] points, Color? color = null, float duration = 0f, Vector3? velocity = null, bool depthTest = false)
    {
    }

    public static void DrawCircle(Vector3 center, float radius, Color? color = null, float duration = 0, Vector3? velocity = null, bool depthTest = false)
    {
        
    }

    public static void DrawBounds(GameObject gameObject, Color? color = null, float duration = 0f, Vector3? velocity = null, float? outwardVelocity = null)
    {
    }

    public static void DebugTouchClicked(Vector3 position)
    {
    }

    public static void DebugTouchClickCancelled(Vector3 position)
    {
    }

    #endregion

    #region Reflection

    public static string GetTypeName(Type type)
    {
        // Type.ToString returns the namespace-qualified name, such as "System.String".
        return type.ToString();
    }

    public static void LogCurrentMethod(string message = null, int extraDepth = 0)
    {
    }

    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public static string GetCurrentMethodLog(string message = null, int depth = 1)
    {
        return null;
    }

    public static void LogCurrentMethodWithParameters(params object[] args)
    {
    }

    public static string GetCurrentMethodLogWithParameters(int depth = 1, params object[] args)
    {
        return null;
    }

    #endregion

    public static class Profiler
    {
        public static void BeginSample(string name)
        {
        }

        public static void BeginSampleFormatted(string name, params object[] args)
        {
        }

        public static void EndSample()
        {
        }
    }
    #endregion
}
