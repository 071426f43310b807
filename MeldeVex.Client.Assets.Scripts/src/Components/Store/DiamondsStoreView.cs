using UnityEngine;

using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
    /// <summary>
    /// Scrolling view for the diamonds store with a banner area above a table of items.
    /// </summary>
    public class DiamondsStoreView : View {

        [SerializeField] UITable _storeTable;
        [SerializeField] UIScrollView _verticalScrollView;
        [SerializeField] Transform _bannerContainer;

        public override HardwareBackButtonSupport HardwareBackButtonResponse
        {
            get
            {
                return HardwareBackButtonSupport.Ignore;
            }
        }

        protected override void OnAwake()
        {
            // A high fixed depth keeps this panel drawn above the store panels beneath it.
            BasePanelDepth = 995;
        }
        
        internal Transform StoreTableTransform
        {
            get
            {
                    return _storeTable.transform;
            }
        }

        internal Transform BannerContainerTransform
        {
            get
            {
                return _bannerContainer;
            }
        }

        internal void ResetScrollPosition()
        {
            _storeTable.Reposition();

            // Deferred to end of frame so the UITable reposition has been applied before the
            // scroll view measures its content.
            GameManager.Instance.DeferToEndOfFrame(() => {
                // This is really hacky. For whatever reason, when the UITable orders newly activated children, it does
                // weird things with the UIScrollView, namely with some internal calculations that break scrolling.
                // Calling ResetPosition doesn't fix the weird things. However, scrolling a little bit does seem to fix
                // the internal state somehow, even though scrolling really *shouldn't* actually do anything, since the
                // content is not tall enough to scroll.
                _verticalScrollView.ResetPosition();
                // One wheel step of scroll is what puts the scroll view back in a working state,
                // even when the content is too short to scroll.
                _verticalScrollView.Scroll(_verticalScrollView.scrollWheelFactor);
            });
        }
    }
}
