/*
 * Outer screen view for the friends list. It exposes the content table, scroll view and
 * help-button container, forwards the hardware back button as BackButtonPressed, and supplies its
 * transition animatic as the intro and outro animation.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using TorneVik.Client.Services;
using TorneVik.Common;
using DomainEvents = TorneVik.Client.Services.DomainEvents;

namespace MeldeVex.Client.Assets.Scripts.Components.SocialSuite
{
	public class SocialFriendsListView : View
	{
		[SerializeField]
		private AnimaticCollection _transitionAnimaticCollection;
		[SerializeField]
		private UIWidget _helpButtonSpawnContainer;
		[SerializeField]
		private UITable _contentTable;
		[SerializeField]
		private UIScrollView _scrollView;

		internal event EventHandler BackButtonPressed;

		internal UIWidget HelpButtonSpawnContainer { get { return _helpButtonSpawnContainer; } }

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Respond; }
		}

		public override ISkippableIntroOutro IntroOutroAnimation 
		{
			get { return _transitionAnimaticCollection; }
		}

		internal Transform ContentParent { get { return _contentTable.transform; } }

		internal UIScrollView ScrollView { get { return _scrollView; } }

		public override void OnBackButtonPressed()
		{
			BackButtonPressed.InvokeIfNotNull(this);
		}

		protected override void OnAwake()
		{
			BaseDepth = 300;
		}
		
		/// <summary>
		/// Repositions the table now and again after CoEx's wait of 2, then at the end of that
		/// frame recomputes the scroll bounds and restricts content within them. This picks up size
		/// changes from rows that finish laying out late.
		/// </summary>
		internal void RepositionTable()
		{
			_contentTable.repositionNow = true;
			CoEx.WaitAndCallback(CoEx.Instance, 2, () =>
			{
				// The null checks skip the work if the table or scroll view was destroyed during
				// the wait.
				if (_contentTable != null)
				{
					_contentTable.repositionNow = true;
					CoEx.CallbackAtEndOfFrame(this, () =>
					{
						if (_scrollView != null)
						{
							_scrollView.InvalidateBounds();
							_scrollView.RestrictWithinBounds(false);
						}
					});
				}
			});
		}
	}
}
