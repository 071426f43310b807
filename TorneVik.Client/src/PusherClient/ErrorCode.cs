/*
 * Internal error codes with explicit values, so an integer code casts straight to its member. Zero
 * is Unkown.
 */
namespace PusherClient
{
    internal enum ErrorCode
    {
        Unkown = 0,
        MustConnectOverSsl = 4000,
        ApplicationDoesNotExist = 4001,
        ApplicationDisabled = 4003,
        ApplicationOverConnectionQuota = 4004,
        PathNotFound = 4005,
        ClientOverRateLimit = 4301,
        ConnectionFailed = 5000,
        ChannelAuthorizerNotSet = 5001,
        NotConnected = 5002,
        SubscriptionError = 5003
    }
}
