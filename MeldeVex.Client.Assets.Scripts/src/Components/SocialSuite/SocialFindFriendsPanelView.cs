/*
 * Thin view over an accordion foldout cell that holds the find-friends rows. The controller adds
 * rows through AddToGrid and opens or closes the cell. It compares ChildCount with MaxItemsVisible
 * to decide whether the expand toggle is offered, and calls UpdateFoldoutState after rows change.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.SocialSuite;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
    public class SocialFindFriendsPanelView : MeldeVex.Client.Assets.Scripts.ViewManagement.View
    {
        [SerializeField] private MeldeVex.Client.Assets.Scripts.Controls.Menu.AccordionFoldoutCell _foldoutCell;

        public override MeldeVex.Client.Assets.Scripts.ViewManagement.View.HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get { return MeldeVex.Client.Assets.Scripts.ViewManagement.View.HardwareBackButtonSupport.Ignore; }
        }

        internal int ChildCount { get { return _foldoutCell.ChildCount; } }
        internal int MaxItemsVisible { get { return _foldoutCell.MaxCollapsedItemsVisible; } }


        /// <summary>
        /// Only the object's transform is parented into the cell.
        /// </summary>
        internal void AddToGrid(GameObject obj)
        {
            _foldoutCell.AddChild(obj.transform);
        }


        internal void SetExpanded(bool expanded)
        {
            _foldoutCell.FoldedOut = expanded;
        }

        internal void UpdateFoldoutState()
        {
            _foldoutCell.UpdateFoldoutState();
        }
    }
}
