/*
 * Represents one collectible in the special destination menu. Init creates a CollectibleButton
 * from the prefab inside the container, and UpdateCollectible later switches that button between
 * its completed, current and locked looks. Clicks come back through the button's
 * ButtonClickHandler and are raised again as CollectibleButtonPressed with the commodity key.
 */
namespace MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Menu
{
    using System;
    using UnityEngine;
    using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles;
    using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
    using MeldeVex.Client.Assets.Scripts.Extensions;
    using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
    using MeldeVex.Client.Assets.Scripts.Models.Commodities;

    public class SpecialDestinationCollectibleCell : MonoBehaviour
    {
        [SerializeField]
        private CollectibleButton _collectibleButtonPrefab;

        [SerializeField]
        private Transform _collectibleButtonContainer;

        internal event EventHandler<CollectibleButtonPressedEventArgs> CollectibleButtonPressed;

        internal CollectibleButton CollectibleButton { get; private set; }

        internal void Init(Collectible collectible)
        {
            CreateCollectibleButton(collectible);
        }

        internal void UpdateCollectible(Collectible collectible, CollectibleRewardCompletionState collectionState)
        {
            // Does nothing before Init has created the button, or when no collectible is given.
            if (CollectibleButton == null || collectible == null)
            {
                return;
            }

            // Current reuses the same setup that Init uses. Any state other than the three listed
            // leaves the button unchanged.
            switch (collectionState)
            {
                case CollectibleRewardCompletionState.Completed:
                    CollectibleButton.SetCompletedState(collectible);
                    break;

                case CollectibleRewardCompletionState.Current:
                    CollectibleButton.SetupFromCollectible(collectible);
                    break;

                case CollectibleRewardCompletionState.Future:
                    CollectibleButton.SetLockedState(collectible);
                    break;
            }
        }

        #region Button Events

        /// <summary>
        /// Wraps the key in event args so listeners learn which collectible was pressed.
        /// </summary>
        private void OnCollectibleButtonPressed(string commodityKey)
        {
            CollectibleButtonPressed.InvokeIfNotNull(this, new CollectibleButtonPressedEventArgs(commodityKey));
        }

        #endregion

        #region Helpers

        private void CreateCollectibleButton(Collectible collectible)
        {
            // Calling Init again would create another button and leave CollectibleButton pointing
            // at the newest one.
            CollectibleButton = _collectibleButtonPrefab.InstantiateWithParent(_collectibleButtonContainer, false);
            CollectibleButton.transform.ResetLocalTransform();
            // Naming the object after the collectible key makes each button identifiable in the
            // hierarchy.
            CollectibleButton.gameObject.name = collectible.Key;

            CollectibleButton.ButtonClickHandler = OnCollectibleButtonPressed;

            CollectibleButton.SetupFromCollectible(collectible);
        }

        #endregion
    }
}
