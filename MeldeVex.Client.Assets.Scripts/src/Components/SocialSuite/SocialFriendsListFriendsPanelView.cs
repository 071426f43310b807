/*
 * Thin panel view that passes foldout requests to a serialized accordion cell and toggles an
 * empty-state object. The controller asks it for a transform for each new item, notifies the cell
 * once the item is parented, and forces one foldout update after all items are in.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Controls.Menu;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
	public class SocialFriendsListFriendsPanelView : View
	{
		[SerializeField]
		private AccordionFoldoutCell _foldoutCell;
		[SerializeField]
		private GameObject _noContentRoot;

		internal bool NoContentObjectVisible
		{
			set { _noContentRoot.SafeSetActive(value); }
		}

		/// <summary>
		/// Collapsed capacity of the cell, which the controller compares with its item count to
		/// decide whether to show the expand toggle.
		/// </summary>
		internal int MaxCollapsedItemsVisible
		{
			get { return _foldoutCell.MaxCollapsedItemsVisible; }
		}

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}

		internal void SetExpanded(bool expanded)
		{
			_foldoutCell.FoldedOut = expanded;
		}

		internal Transform GetTransformForNewChild()
		{
			return _foldoutCell.GetTransformForNewChild();
		}

		internal void NotifyChildWasAdded()
		{
			_foldoutCell.ChildWasAdded();
		}

		internal void ForceUpdateFoldout()
		{
			_foldoutCell.UpdateFoldoutState();
		}
	}
}
