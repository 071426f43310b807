/*
 * Presence channel that keeps a map of current members keyed by id and raises events as members
 * join or leave. SubscriptionSucceeded has to run first, because it fills Members from the
 * subscription payload. AddMember and RemoveMember then update that same map and notify any
 * subscribed handlers.
 */
using System.Collections.Generic;


namespace TorneVik.Client.Services
{
    internal class PresenceChannel : Channel
    {
        public override ChannelType ChannelType
        {
            get { return ChannelType.Presence; }
        }

        public IDictionary<int, Member> Members { get; private set; }

        public event MemberAddedEventHandler MemberAdded;

        public event MemberRemovedEventHandler MemberRemoved;


        public PresenceChannel(string channelName, Pusher pusher)
            : base(channelName, pusher)
        {
        }

        public override void SubscriptionSucceeded(PusherEvent evt)
        {
            // A repeated success message on a channel that is already subscribed is ignored, so
            // the member map built the first time is kept.
            if (IsSubscribed) {
                return;
            }

            var e = new PresenceSubscriptionSucceededEvent(evt);
            Members = e.Presence.Members;

            // Subscribed must be called after Members has been initiated, otherwise a null reference might be encountered.
            base.SubscriptionSucceeded(evt);
        }

        public void AddMember(PresenceMemberAddedEvent memberEvent)
        {
            var member = new Member(memberEvent.UserId, memberEvent.UserInfo);
            // Assigning through the indexer overwrites a member already stored under the same id
            // instead of throwing.
            Members[member.Id] = member;

            if (MemberAdded != null) {
                MemberAdded(member, this);
            }
        }

        public void RemoveMember(PresenceMemberRemovedEvent memberEvent)
        {
            // An id that is not in the map is skipped silently, so no MemberRemoved event fires
            // for it.
            if (Members.ContainsKey(memberEvent.UserId)) {
                Members.Remove(memberEvent.UserId);

                if (MemberRemoved != null) {
                    MemberRemoved(memberEvent.UserId, this);
                }
            }
        }
    }
}
