/*
 * Keeps the player's buddy list in memory, loads it from the disk cache when the service is built,
 * and writes it back after each change. A refresh queues a network request and returns the current
 * list at once. The server's list replaces the local one only when the response carries data. A
 * removal changes the local list only after the server reports no error. A logout event empties
 * the list and saves the empty list.
 */
using System;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Infrastructure;
using MeldeVex.Client.Assets.Scripts.Services.Networking;
using MeldeVex.Common.Models.Game;
using TorneVik.Client.Services;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Social
{
    public class SocialService : Singleton<SocialService>, IDomainEventHandler<UserLoggedOutEvent>
    {
        /// <summary>
        /// Never null: the constructor falls back to an empty list when the cache has none.
        /// </summary>
        private List<BasePlayer> _buddyList;

        [Obsolete("Use instance property to access singleton", error: true)]
        public SocialService()
        {
            _buddyList = DiskBasedCache.Get<List<BasePlayer>>(WheelCacheKeys.BuddyList) ?? new List<BasePlayer>();
            DomainEvents.RegisterDomainEventHandler<UserLoggedOutEvent>(this);
        }

        public List<BasePlayer> BuddyList
        {
            get { return _buddyList; }
            // Assigning through this setter saves to disk. Changing the list in place does not, so
            // such a change needs its own SaveBuddyList call, as the removal callback makes.
            private set { _buddyList = value; SaveBuddyList(); }
        }

        public List<BasePlayer> RefreshBuddyList(Action<List<BasePlayer>, Error> callback)
        {
            var request = WheelNetworkRequestFactory.GetBuddyList(
                response =>
                {
                    if (response.Data != null) BuddyList = response.Data;
                    // The callback also runs on error or empty data, and then receives the
                    // unchanged cached list together with the error.
                    if (callback != null) callback(BuddyList, response.Error);
                });

            WheelNetworkService.QueueNetworkRequest(request);
            // Returns before the response arrives, so the caller gets the cached list now and the
            // refreshed one later through the callback.
            return BuddyList;
        }

        public void RemoveFromBuddyList(int buddyId)
        {
            var request = WheelNetworkRequestFactory.RemoveFromBuddyList(buddyId, response =>
            {
                if (response.Error == null)
                {
                    // A buddy who is already gone locally (index -1) leaves the list unchanged and
                    // skips the save.
                    var i = BuddyList.FindIndex(item => item.UserId == buddyId);

                    if (i != -1)
                    {
                        BuddyList.RemoveAt(i);
                        SaveBuddyList();
                    }
                }
            });

            WheelNetworkService.QueueNetworkRequest(request);
        }

        private void SaveBuddyList()
        {
            DiskBasedCache.Set(WheelCacheKeys.BuddyList, _buddyList);
        }

        public void Reset()
        {
            BuddyList = new List<BasePlayer>();
        }

        public void Handle(UserLoggedOutEvent evt)
        {
            Reset();
        }
    }
}
