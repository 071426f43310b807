using System;

namespace TorneVik.Common
{
    public static class CommonConstants
    {
        public static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static class Api
        {
            /// <summary>
            /// Request header that says the body is obfuscated; its value is "true" or "false".
            /// </summary>
            public const string EncryptedHeaderKey = "X-TorneVik-Encrypted";
        }
    }
}
