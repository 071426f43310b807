using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Common.Models.Locations;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Services.Locations
{
    /// <summary>
    /// Domain event that carries the updated location list, holding the list reference passed in
    /// rather than a copy.
    /// </summary>
    public class LocationListUpdated : IDomainEvent
    {
        public LocationListUpdated(List<Location> locations)
        {
            Locations = locations;
        }

        public List<Location> Locations { get; private set; }
    }
}
