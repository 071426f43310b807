/*
 * Describes a tap on a Unity collider: the collider that was hit, the tap position and the tap
 * type, all set by the constructor and read-only to callers.
 */
using UnityEngine;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu
{
    public class ColliderTappedArgs
    {
        public ColliderTappedArgs(Collider collider, Vector3 position, ColliderTapType tapType)
        {
            Collider = collider;
            TapPosition = position;
            TapType = tapType;
        }

        public Collider Collider { get; private set; }
        public Vector3 TapPosition { get; private set; }
        public ColliderTapType TapType { get; private set; }
    }
}
