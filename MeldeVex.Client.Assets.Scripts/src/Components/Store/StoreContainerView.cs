/*
 * Holds the store screen's tab buttons, per-tab badge labels, help button anchor and the
 * containers for diamond and crafting gacha content. Init wires the diamond and gacha tab clicks
 * to events and hides every badge; SetTabBadgeText later shows or hides single badges. Tabs and
 * badge labels are indexed by the integer value of StoreTabCategory, so the inspector list order
 * must follow that enum. Back presses are handled and passed on through BackButtonPressed.
 */
using MeldeVex.Client.Assets.Scripts.Constants;
using TorneVik.Common;
using UnityEngine;
using System.Collections.Generic;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using System;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Locations;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using Object = UnityEngine.Object;

namespace MeldeVex.Client.Assets.Scripts.Components.Store
{
	public class StoreContainerView : View
	{
		#region events
        /// <summary>
        /// Each event is raised with this view as the sender, and only when it has subscribers.
        /// </summary>
        internal event EventHandler BackButtonPressed;
		internal event EventHandler DiamondStoreTabPressed;
		internal event EventHandler GachasTabPressed;
        #endregion

        #region local vars
        [SerializeField][Header("Tab Buttons")]
        private List<UIButton> _tabs;

		/// <summary>
		/// Parallel to _tabs by category index; entries may be left null for tabs that have no
		/// badge.
		/// </summary>
		[SerializeField]
		private List<UILabel> _tabBadgeLabels;

		[SerializeField][Header("Help Button")]
        private UIWidget _helpButtonSpawnContainer;

        [SerializeField] [Header("Containers")]
        private Transform _diamondsStoreContainer;

        [SerializeField]
        private Transform _craftinGachaStoreContainer;
        #endregion

        #region local properties
        public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Respond; }
		}
		
		internal UIWidget HelpButtonSpawnContainer
		{
			get { return _helpButtonSpawnContainer; }
		}

        internal List<UIButton> Tabs
        {
            get { return _tabs; }
        }

        internal Transform DiamondsStoreContainer
        {
            get { return _diamondsStoreContainer; }
        }

        internal Transform CraftinGachaStoreContainer
	    {
            get { return _craftinGachaStoreContainer; }
	    }

		/// <summary>
		/// Out-of-range categories are ignored; null or empty text hides the badge's parent, e.g.
		/// Gachas with "3" shows the parent and sets the label.
		/// </summary>
		internal void SetTabBadgeText(StoreSettings.StoreTabCategory category, string text)
		{
			if ((int)category >= _tabBadgeLabels.Count)
			{
				return;
			}
			
			var badgeLabel = _tabBadgeLabels[(int)category];

			if (badgeLabel != null)
			{
				badgeLabel.transform.parent.SafeSetActive(!string.IsNullOrEmpty(text));
				badgeLabel.SafeSetTextOrDeactivate(text);
			}
		}

		#endregion

		#region lifecycle
        protected override void OnAwake()
        {
            // Base depth 990 sits below the 1040 used by the purchase moment view.
            BasePanelDepth = 990;
        }
        #endregion

		#region view
        internal void Init()
        {
			// Indexing assumes _tabs holds entries for both the Diamonds and Gachas positions.
			_tabs[(int)StoreSettings.StoreTabCategory.Diamonds].RegisterOnClickDelegateIfButtonNotNull(OnDiamondStoreTabPressed);
			_tabs[(int)StoreSettings.StoreTabCategory.Gachas].RegisterOnClickDelegateIfButtonNotNull(OnGachasTabPressed);

			DisableTabBadges();
        }

	    private void DisableTabBadges()
	    {
		    // Badges are hidden by deactivating the parent, the same object SetTabBadgeText
		    // toggles.
		    WoFDebug.Assert(_tabs.Count == _tabBadgeLabels.Count, "Tab badge labels count should be equal to tabs count. It is ok to not set badges.");

		    foreach (var badge in _tabBadgeLabels)
		    {
				if (badge != null)
				{
					badge.transform.parent.SafeDeactivate();
				}
			}
	    }

        /// <summary>
        /// Runs because HardwareBackButtonResponse is Respond, and leaves handling to the event's
        /// subscribers.
        /// </summary>
        public override void OnBackButtonPressed()
        {
            BackButtonPressed.InvokeIfNotNull(this);
        }

        private void OnDiamondStoreTabPressed()
        {
            DiamondStoreTabPressed.InvokeIfNotNull(this);
        }

        private void OnGachasTabPressed()
        {
            GachasTabPressed.InvokeIfNotNull(this);
        }
		#endregion
	}
}
