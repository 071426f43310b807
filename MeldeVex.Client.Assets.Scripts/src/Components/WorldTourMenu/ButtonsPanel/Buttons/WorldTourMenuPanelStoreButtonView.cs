/*
 * Gives the store button a write-only switch that shows or hides its serialized glow container;
 * its controller sets it once when the view loads.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel.Buttons
{
    public class WorldTourMenuPanelStoreButtonView : WorldTourMenuPanelButtonView
    {
        [Header("Glow")]
        [SerializeField] private Transform _glowContainer;

        internal bool IsGlowEnabled
        {
            set { _glowContainer.SafeSetActive(value); }
        }
    }
}
