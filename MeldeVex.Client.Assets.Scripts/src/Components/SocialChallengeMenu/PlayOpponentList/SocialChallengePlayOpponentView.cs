/*
 * Container view for the opponent list. It exposes the scroll view and the table that rows are
 * placed in, toggles the no-friends and empty-rematch elements, and raises events for the back
 * button and the invite friends button. Init sets panel depths and table sorting, hooks up the
 * invite button and hides both empty-state elements. RepositionTable defers the layout pass, and
 * the intro and outro animations come from the animatic collection.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialChallengeMenu.PlayOpponentList
{
	public class SocialChallengePlayOpponentView : View
	{
		#pragma warning disable 649 // Field is never assigned to and will always have its default value null
		[SerializeField]
		private UIScrollView _scrollView;
		[SerializeField]
		private UITable _scrollTable;
		[SerializeField]
		private UILabel _headerLabel;
		[SerializeField]
		private GameObject _facebookNoFriendsContainer;
		[SerializeField]
		private UIButton _inviteFriendsButton;
		[SerializeField]
		private Utilities.Animatics.AnimaticCollection _animaticCollection;
		[SerializeField]
		private UILabel _rematchListEmptyLabel;
		#pragma warning restore 649 // Field is never assigned to and will always have its default value null

		internal event EventHandler BackButtonPressed;

		internal event EventHandler InviteFriendsPressed;

		public UIScrollView ScrollView
		{
			get { return _scrollView; }
		}

		public UITable ScrollTable
		{
			get { return _scrollTable; }
		}

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{
				// Unlike its rows, which return Ignore, this view returns Respond.
				return HardwareBackButtonSupport.Respond;
			}
		}

		internal string HeaderText
		{
			set
			{
				_headerLabel.text = value;
			}
		}

		internal bool ShowNoFriendsContainer
		{
			set
			{
				_facebookNoFriendsContainer.SafeSetActive(value);
			}
		}

		internal bool RematchListEmpty
		{
			set { _rematchListEmptyLabel.gameObject.SafeSetActive(value); }
		}

		internal void Init()
		{
			BaseDepth = 20;

			var scrollViewPanel = _scrollView.GetComponent<UIPanel>();
			scrollViewPanel.depth = 2; //< scroll containing panel

			// Alphabetic sorting makes UITable order rows by their GameObject names, so the names
			// given to row objects decide the order of the list.
			_scrollTable.sorting = UITable.Sorting.Alphabetic;

			_inviteFriendsButton.RegisterOnClickDelegateIfButtonNotNull(OnInviteFriendsPressed);
			_facebookNoFriendsContainer.SafeDeactivate();
			_rematchListEmptyLabel.gameObject.SafeDeactivate();
		}

		internal void RepositionTable()
		{
			// Layout waits until the end of the next frame so rows added this frame are in place
			// before the table repositions and the scroll view resets its position.
			GameManager.Instance.DeferToEndOfNextFrame(() =>
			{
				ScrollTable.Reposition();
				ScrollView.ResetPosition();
			});
		}

		public override ISkippableIntroOutro IntroOutroAnimation
		{
			get
			{
				return _animaticCollection;
			}
		}

		public override void OnBackButtonPressed()
		{
			BackButtonPressed.InvokeIfNotNull(this);
		}

		private void OnInviteFriendsPressed()
		{
			InviteFriendsPressed.InvokeIfNotNull(this);
		}
	}
}
