/*
 * Reads Facebook SDK results and their parsed JSON dictionaries to detect errors and cancellations
 * and to extract the recipient ids stored under the "to" key.
 */
using System.Collections.Generic;
using Facebook.Unity;

namespace MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions
{
    public static class FacebookExtensions
    {
        public static bool IsError(this IResult result, IDictionary<string, object> resultJson = null)
        {
            // An error is reported when the result has an error string, or when either the
            // supplied JSON or the result's own dictionary has an "error" key. Since && binds
            // tighter than ||, each dictionary is null-checked before its lookup.
            return result.Error != null || resultJson != null && resultJson.ContainsKey("error") ||
                   result.ResultDictionary != null && result.ResultDictionary.ContainsKey("error");
        }

        public static string GetErrorText(this IResult result)
        {
            return result.Error ?? "Unable to login to Facebook. It may be unavailable at this time.";
        }

        public static bool IsCanceled(this IDictionary<string, object> resultJson)
        {
            // The "cancelled" value is unboxed directly, so it must be stored as a bool. The
            // second test matches the URL-encoded cancel message exactly.
            return resultJson.ContainsKey("cancelled") && (bool) resultJson["cancelled"] ||
                   resultJson.ContainsKey("error_message") && resultJson["error_message"].ToString() == "User+canceled+the+Dialog+flow";
        }

        public static string[] GetRecipientIds(this IDictionary<string, object> resultJson)
        {
            object result;
            resultJson.TryGetValue("to", out result);
            var resultStr = result as string;
            // "to" holds a comma-separated string, so "12,34" gives ["12", "34"]. A missing or
            // non-string value gives an empty array.
            return string.IsNullOrEmpty(resultStr) ? new string[0] : resultStr.Split(',');
        }
    }
}
