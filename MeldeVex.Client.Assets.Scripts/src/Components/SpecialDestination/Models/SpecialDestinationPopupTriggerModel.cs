/*
 * Protobuf-serializable record of which special-destination popups have been shown for one
 * location, keyed by that location's key.
 */
using ProtoBuf;
using MeldeVex.Common.Models.Locations;

namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Models
{
    [ProtoContract]
    public class SpecialDestinationPopupTriggerModel
    {
        public SpecialDestinationPopupTriggerModel() { } // Needed for prototbuffer

        public SpecialDestinationPopupTriggerModel(SpecialLocation specialLocation)
        {
            LocationKey = specialLocation.Key;
        }

        [ProtoMember(1)]
        public LocationKey LocationKey { get; set; }

        [ProtoMember(2)]
        public bool IsShownIntroPopup { get; set; }

        [ProtoMember(3)]
        public bool IsShownTimerPopup { get; set; }

        /// <summary>
        /// Has no ProtoMember, so protobuf-net leaves it out of serialized data.
        /// </summary>
        public bool IsShownExpirePopup { get; set; }
    }
}
