/*
 * Holds the special destination background by instantiating a supplied prefab and passing it this
 * view's transform through InitTransform.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Menu
{
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.ViewManagement;

    public class SpecialDestinationBackgroundView : View
    {
        public override HardwareBackButtonSupport HardwareBackButtonResponse { get { return HardwareBackButtonSupport.Ignore; } }

        private GameObject Background { get; set; }

        internal void Init(GameObject backgroundPrefab)
        {
            // A null prefab leaves the view without a background.
            if (backgroundPrefab == null)
            {
                return;
            }
            // Each call creates a new instance, and Background only refers to the latest one.
            Background = Instantiate(backgroundPrefab);

            Background.InitTransform(transform);
        }
    }
}
