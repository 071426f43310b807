/*
 * Internal delegates for member changes. Removal passes only an integer id.
 */
namespace PusherClient
{
    internal delegate void MemberAddedEventHandler(Member member, object sender);
    internal delegate void MemberRemovedEventHandler(int userId, object sender);
}
