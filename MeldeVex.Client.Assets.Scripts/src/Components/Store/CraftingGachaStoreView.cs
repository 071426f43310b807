/*
 * Store panel view: exposes the items table's transform for placing item views, shows or hides a
 * no-content placeholder with two labels, and resets the scroll position after the table is laid
 * out again.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    public class CraftingGachaStoreView : View
    {
        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            // The hardware back button has no effect on this view.
            get { return HardwareBackButtonSupport.Ignore; }
        }

        [SerializeField]
        private UITable _itemsTable;

        internal Transform ItemsTableTransform { get { return _itemsTable.transform; } }

        [SerializeField]
        private UIScrollView _scrollView;

        #region NoContent

        [SerializeField, Header("No content to show")]
        private GameObject _noContentToShowContainer;

        [SerializeField]
        private UILabel _noContentLabel;

        [SerializeField]
        private UILabel _noContentLabelTop;

        internal void ShowNoContent(string description = "", string descriptionTop = "")
        {
            // Activates the placeholder container and writes both labels through the extension
            // helpers.
            _noContentToShowContainer.SafeActivate();
            _noContentLabel.SafeSetText(description);
            _noContentLabelTop.SafeSetText(descriptionTop);
        }

        internal void HideNoContent()
        {
            _noContentToShowContainer.SafeDeactivate();
        }

        #endregion

        internal void ResetScrollPosition()
        {
            // Lays out the table again right away. The scroll view reset is deferred to the end of
            // the frame, so it runs after this layout pass.
            _itemsTable.Reposition();
            GameManager.Instance.DeferToEndOfFrame(_scrollView.ResetPosition);
        }

        #region Init state

        internal void Init()
        {
            // Sets the panel depth that this view starts from; Init has to be called for it to
            // apply.
            BasePanelDepth = 995;
        }

        #endregion
    }
}
