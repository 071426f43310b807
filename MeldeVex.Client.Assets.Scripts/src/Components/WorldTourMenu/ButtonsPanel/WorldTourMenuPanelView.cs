/*
 * Holds the world tour buttons panel's three NGUI grids (bottom, right side and left side) and its
 * tooltip safe area. Its controller anchors the panel to a parent, puts each button's GameObject
 * under the grid for its position, and has all three grids reposition after button layout changes.
 * Presses of the hardware back button are ignored by this view.
 */
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using UnityEngine;
using static MeldeVex.Client.Assets.Scripts.Constants.MenuUISettings;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.ButtonsPanel
{
    public class WorldTourMenuPanelView : View
    {
        [SerializeField] private UIWidget _widget;
        [SerializeField] private UIWidget _tooltipSafeArea;

        [SerializeField] private UIGrid _bottomPanelButtonContainerGrid;
        [SerializeField] private UIGrid _rightSidePanelButtonContainerGrid;
        [SerializeField] private UIGrid _leftSidePanelButtonContainerGrid;


        internal UIWidget TooltipSafeArea
        {
            get { return _tooltipSafeArea; }
        }

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return HardwareBackButtonSupport.Ignore; }
        }

        protected override void OnAwake()
        {
            BaseDepth = 300;
        }
        
        internal void Init(Transform parent)
        {
            // re-anchor this panel
            if (_widget != null)
            {
                _widget.SetAnchor( parent.gameObject, 0, 0, 0, 0 );
            }
        }

        internal void AddToPanel(GameObject obj, WorldTourMenuUI.ButtonsPanel.Position position)
        {
            switch (position)
            {
                case WorldTourMenuUI.ButtonsPanel.Position.Bottom:
                    AddToParent(_bottomPanelButtonContainerGrid.transform, obj);
                    break;
                case WorldTourMenuUI.ButtonsPanel.Position.RightSide:
                    AddToParent(_rightSidePanelButtonContainerGrid.transform, obj);
                    break;
                case WorldTourMenuUI.ButtonsPanel.Position.LeftSide:
                    AddToParent(_leftSidePanelButtonContainerGrid.transform, obj);
                    break;
                // An unhandled position asserts, and the object is left where it was.
                default:
                    WoFDebug.Assert( false, "Support me!" );
                    break;
            }
	        
        }

        private void AddToParent(Transform parent, GameObject obj)
        {
            // A missing grid reference skips parenting instead of throwing.
            if (parent != null)
            {
                obj.InitTransform(parent);
            }
        }

        internal void RepositionGrids()
        {
            // All three grids are repositioned together, whichever grid changed.
            _bottomPanelButtonContainerGrid.Reposition();
            _rightSidePanelButtonContainerGrid.Reposition();
            _leftSidePanelButtonContainerGrid.Reposition();
        }
    }
}
