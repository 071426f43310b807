/*
 * Internal Pusher types: an authorizer that reports an auth response or an error through a
 * callback, a subscription delegate, and the channel kinds.
 */
using System;

namespace PusherClient
{
    internal interface IAuthorizer
    {
        void Authorize(string channelName, string socketId, Action<TorneVik.Common.PusherAuthResponse, TorneVik.Common.Error> completionHandler);
    }

    internal delegate void SubscriptionEventHandler(Channel sender);

    internal enum ChannelType
    {
        Public,
        Private,
        Presence
    }
}
