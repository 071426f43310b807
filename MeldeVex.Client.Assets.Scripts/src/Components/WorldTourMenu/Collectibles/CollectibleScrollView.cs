/*
 * Presents one location's collectible collection. The screen holds a collection cell, a lock
 * overlay, an overall progress bar and a location name. Back and collectible presses are raised as
 * events for a controller to handle. Init hands the collection to the cell along with the press
 * callback. SetCollectionState then switches the cell and the overlay between current, locked and
 * completed. A separate domain event type reports this screen's visibility together with its
 * location.
 */
using System;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles.Rewards;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Models.Commodities;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.Utilities.Animatics;
using MeldeVex.Client.Assets.Scripts.Utilities.Fader;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.Collectibles
{
	public class CollectibleScrollView : View
	{
		#region Serialized

		[SerializeField]
		CollectibleCollectionCell _collectionCell;

		[SerializeField]
		UIButton _backButton;

		[SerializeField]
		Transform _managementButtonsSpawnContainer;

		[SerializeField]
		AnimaticCollection _animaticCollection;

		[SerializeField]
		UILabel _locationNameLabel;

		[SerializeField]
		public UIWidget _helpButtonSpawnContainer;

		#endregion Serialized

		#region Public Interface

		internal event EventHandler BackButtonPressed;
		internal event EventHandler<CollectibleButtonPressedEventArgs> CollectibleButtonPressed;

		internal CollectibleCollectionCell CollectionCell
		{
			get { return _collectionCell; }
		}

		/// <summary>
		/// Returns null when no progress bar is assigned.
		/// </summary>
		internal OrientationInfo GetProgressBarOrientationInfo
		{
			get
			{ 
				return (_overallProgressBar != null) ? 
					_overallProgressBar.transform.GetOrientationInfo() : 
					null;
			}
		}

		internal string LocationName
		{
			set { _locationNameLabel.text = value; }
		}

		internal UIWidget HelpButtonSpawnContainer
		{
			get { return _helpButtonSpawnContainer; }
		}

		internal Transform ManagementButtonsSpawnContainer
		{
			get { return _managementButtonsSpawnContainer; }
		}

		#endregion Public Interface

		#region UI Hiding Methods

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Respond; }
		}

		/// <summary>
		/// Because HardwareBackButtonResponse is Respond, the hardware back button lands here and
		/// is raised as BackButtonPressed.
		/// </summary>
		public override void OnBackButtonPressed()
		{
			BackButtonPressed.InvokeIfNotNull(this);
		}

		#endregion UI Hiding Methods

		#region Public Methods

		/// <summary>
		/// The cell receives OnCollectibleButtonPressed as its callback, so each collectible press
		/// comes back as a CollectibleButtonPressed event. The base depth is fixed at 110.
		/// </summary>
		internal void Init(CollectibleCollection collection)
		{
			CollectionCell.Init(collection, OnCollectibleButtonPressed);

			BaseDepth = 110;
		}

		internal void SetCollectionState(
			CollectibleCollection collection, 
			CollectibleRewardCompletionState collectibleRewardState, 
			Reward requiredReward
		)
		{
			// Only the Future state counts as locked. The overlay and lock label are switched on
			// for it and off for every other state.
			bool locked = (collectibleRewardState == CollectibleRewardCompletionState.Future);
			_collectiblesOverlay.SafeSetActive(locked);
			_collectionIsLockedLabel.SafeSetActive(locked);
			switch (collectibleRewardState)
			{
				case CollectibleRewardCompletionState.Current:
					CollectionCell.UpdateCollectiblesCount(collection);
					break;
				case CollectibleRewardCompletionState.Future:
					CollectionCell.SetLockedState(collection);
					break;
				case CollectibleRewardCompletionState.Completed:
					CollectionCell.SetCompletedState(collection);
					break;
			}

			// requiredReward is only read when the collection is locked. Its display text fills
			// the lock message.
			if ( locked )
			{
				string lockText = String.Format( 
					"Earn your {0} to unlock this collection.",
					requiredReward.GetRewardDisplayText(false, false, String.Empty)
				);
				
				_collectionIsLockedLabel.SafeSetTextOrDeactivate(lockText);
			}
		}

		internal void UpdateCollectibleCount(CollectibleCollection collection)
		{
			CollectionCell.UpdateCollectiblesCount(collection);
		}

		internal void SetCollectiblesOverallProgressBar(int currentProgress, int totalCount, bool animate)
		{
			// Float division turns the counts into a fraction, so 3 of 4 becomes 0.75 and the
			// label reads "3/4".
			float locationCompletePercentage = (( float ) currentProgress / ( float ) totalCount);

			if (animate)
			{
				// Animated updates only set the target. Otherwise ForceT applies the value
				// directly.
				_overallProgressBar.TargetT = locationCompletePercentage;
			}
			else
			{
				_overallProgressBar.ForceT(locationCompletePercentage);
			}

			_progressBarAmountLabel.SafeSetText(String.Format("{0}/{1}", currentProgress, totalCount));
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// Wraps the key from the cell in event args.
		/// </summary>
		void OnCollectibleButtonPressed(string commoditykey)
		{
			CollectibleButtonPressed.InvokeIfNotNull(this, new CollectibleButtonPressedEventArgs(commoditykey));
		}

		#endregion Private Methods
		#region IntroOutroAnimation

		/// <summary>
		/// The animatic collection serves as this view's intro and outro animation.
		/// </summary>
		public override Effects.ISkippableIntroOutro IntroOutroAnimation { get { return _animaticCollection; } }

		#endregion IntroOutroAnimation

		#region Serialized

		[SerializeField]
		GameObject _collectiblesOverlay;
		[SerializeField]
		UILabel _collectionIsLockedLabel;

		[SerializeField]
		FaderBase _overallProgressBar;
		[SerializeField]
		UILabel _progressBarAmountLabel;

		#endregion Serialized
	}

	/// <summary>
	/// Domain event that reports whether the collectible screen is visible and for which location.
	/// Both values are set only through the constructor.
	/// </summary>
	public class CollectibleScreenVisibilityChangedEvent :
		TorneVik.Common.IDomainEvent
	{
		public CollectibleScreenVisibilityChangedEvent(
			bool visible,
			Components.WorldTourMenu.Locations.LocationInfo location
		)
		{
			Visible = visible;
			Location = location;
		}

		public Components.WorldTourMenu.Locations.LocationInfo Location
		{
			get;
			private set;
		}

		public bool Visible
		{
			get;
			private set;
		}
	}
}
