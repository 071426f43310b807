/*
 * View for the friends list screen. It holds the grid the friend cells go into, a header label and
 * a scroll view. Hardware back is always answered and forwarded as BackButtonPressed.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerProfile
{
    public class FriendsScreenView : View
    {
        #region Unity References
        [SerializeField]
        private UIGrid _friendsGrid;

        [SerializeField]
        private UILabel _headerLabel;

        [SerializeField]
        private UIScrollView _scrollView;
        #endregion

        #region Events
        internal event EventHandler BackButtonPressed;
        #endregion

        #region Properties
        internal Transform GridTransform { get { return _friendsGrid.transform; } }
        #endregion

        #region View Override
        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        public override View.HardwareBackButtonSupport HardwareBackButtonResponse { get { return View.HardwareBackButtonSupport.Respond; } }
        #endregion

        #region View Interface
        internal void Reposition()
        {
            // The controller calls this once after all friend cells are added, so the grid lays
            // them out in a single pass.
            _friendsGrid.Reposition();
        }

        internal void ResetScrollPosition()
        {
            // The scroll reset is scheduled for the end of the frame rather than run immediately.
            CoEx.CallbackAtEndOfFrame(this, _scrollView.ResetPosition);
        }
        #endregion
    
        #region Set/Get Data

        internal string Header { set { _headerLabel.SafeSetText(value); } }
        #endregion
    }
}
