/*
 * Builds and signs request messages with HMAC-SHA256. A caller derives a signing key from the
 * shared secret and a session token, builds the canonical message from method, path, query and
 * body with BuildMessageString, and then passes both to ComputeSignature for a Base64 signature.
 * BuildMessageString reuses one static StringBuilder, so it must not run on two threads at once.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace TorneVik.Common
{
    public static class RequestSigningUtility
    {
        private const string SharedSecret = "YOUR_SHARED_SECRET";

        /// <summary>
        /// Shared by every BuildMessageString call and cleared at its start; the returned string is
        /// a separate copy, so only overlapping calls interfere.
        /// </summary>
        private static StringBuilder _singleThreadBuilder = new StringBuilder();
        private const string DefaultSessionToken = "YOUR_DEFAULT_SESSION_TOKEN";

        public static string ComputeSignature(string signingKey, string message)
        {
            // The key is uppercased before hashing, so keys that differ only in letter case give
            // the same signature; the output is the Base64 of a 32-byte hash, always 44
            // characters.
            var secret = Encoding.UTF8.GetBytes(signingKey.ToUpper());
            using (var hmacAlgorithm = new HMACSHA256(secret))
            {
                var messageSource = Encoding.UTF8.GetBytes(message);
                var hash = hmacAlgorithm.ComputeHash(messageSource);
                return Convert.ToBase64String(hash);
            }
        }

        public static string BuildMessageString(string methodType, string uri, string queryParams, bool obfuscated, byte[] contentBytes, int length)
        {
            var sb = _singleThreadBuilder;
            sb.Length = 0;

            // Normalizes the path so "api/x" and "/api/x" sign the same.
            if (!uri.StartsWith("/"))
                uri = string.Format("/{0}", uri);

            // TrimStart removes every leading '?', and a null query appends nothing below, leaving
            // an empty line.
            if (queryParams != null && queryParams.StartsWith("?"))
                queryParams = queryParams.TrimStart('?');

            var payloadType = obfuscated ? "obfuscated" : String.Empty;
            sb.Append(methodType.ToUpper());
            sb.Append("\n");
            sb.Append(uri);
            sb.Append("\n");
            sb.Append(queryParams);
            sb.Append("\n");
            sb.Append(payloadType);

            // Only the first length bytes of contentBytes are encoded; a null array adds no body
            // part.
            if(contentBytes != null)
                LeanBitConverter.ToString(contentBytes, 0, length, sb);

            return sb.ToString();
        }

        public static string GetDefaultSessionToken()
        {
            return DefaultSessionToken;
        }

        /// <summary>
        /// Copies every key with its value; for a key holding several values, the
        /// NameValueCollection indexer returns them joined by commas.
        /// </summary>
        private static void AddNameValuesToCollection(ICollection<KeyValuePair<string, string>> parameterCollection, NameValueCollection nameValueCollection)
        {
            if (nameValueCollection.AllKeys.Any() == false)
                return;

            foreach (var currentKey in nameValueCollection.AllKeys)
            {
                var value = nameValueCollection[currentKey];
                var encodedKvPair = new KeyValuePair<string, string>(currentKey, value);
                parameterCollection.Add(encodedKvPair);
            }
        }

        private static List<KeyValuePair<string, string>> BuildParameterCollection(NameValueCollection queryParams)
        {
            var parameterCollection = new List<KeyValuePair<string, string>>();
            AddNameValuesToCollection(parameterCollection, queryParams);
            // OrderBy is stable and uses the default string comparer, so pairs sort by key and
            // equal keys keep their collection order.
            return parameterCollection.OrderBy(pair => pair.Key).ToList();
        }

        /// <summary>
        /// Concatenates the shared secret and the token; since ComputeSignature uppercases the
        /// whole key, the token's letter case does not change the signature.
        /// </summary>
        public static string DeriveSigningKey(string sessionToken)
        {
            return SharedSecret + sessionToken;
        }
    }
}
