/*
 * View for the swipeable collection rewards panel. It ignores the hardware back button, and its
 * Init registers each entry controller found on the grid's children as a page. It also sets the
 * base depth and the tier cell depth to 120.
 */
using System;
using UnityEngine;
using Random = System.Random;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Components.SwipeableRewardsPanel;
using MeldeVex.Client.Assets.Scripts.Components.Help;
using MeldeVex.Client.Assets.Scripts.Constants;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards
{
    public class CollectibleRewardsView : SwipeableRewardsViewBase
    {
        [SerializeField]
        internal UIWidget HelpButtonSpawnContainer;

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return View.HardwareBackButtonSupport.Ignore; }
        }

        internal override void Init(Action<int> onPageChanged)
        {
            base.Init(onPageChanged);
            BaseDepth = 120;
            CollectionTiersCell.AddWidgetDepth(120);

            // Pages are added in child order, so a page index maps to the grid child order;
            // children without an entry controller are skipped.
            for (int i = 0; i < Grid.transform.childCount; i++)
            {
                Transform child = Grid.transform.GetChild(i);
                CollectibleRewardsEntryViewController collectionRewardsEntry = child.GetComponent<CollectibleRewardsEntryViewController>();

                if (collectionRewardsEntry != null)
                {
                    PageContainer.Add(collectionRewardsEntry);
                }
            }
        }
    }
}
