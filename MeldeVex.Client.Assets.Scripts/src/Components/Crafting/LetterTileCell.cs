/*
 * A pressable letter tile built on LetterTileCellBase. It shows the owned count, turns grey when
 * none are owned, and raises LetterPressed with its commodity key. LetterPressedEventArgs carries
 * that key to listeners.
 */
using System;

using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Utilities;

namespace MeldeVex.Client.Assets.Scripts.Components.Crafting
{
	public class LetterPressedEventArgs : EventArgs
	{
		public LetterPressedEventArgs(string commodityKey)
		{
			LetterCommodityKey = commodityKey;
		}

		public string LetterCommodityKey { get; private set; }
	}

	public class LetterTileCell : LetterTileCellBase
	{
		public event EventHandler<LetterPressedEventArgs> LetterPressed;

		#region External References

		[Header("Button")]
		[SerializeField] private UIButton _letterButton;

		[Header("Counter")]
		[SerializeField] private Transform _counterContainer;
		[SerializeField] private UILabel _nonZeroCounterLabel;
		[SerializeField] private UILabel _zeroCounterLabel;

		[Header("Animations")]
		[SerializeField] private SingleAnimation _rewardAnimation;
		[SerializeField] private SingleAnimation _tutorialRewardAnimation;
		[SerializeField] private ParticleSystem _letterAnimation;

		#endregion
		public string CommodityKey { get; set; }

		public bool HasCounter
		{
			// Reports false when no counter container is assigned, instead of throwing.
			get { return _counterContainer != null && _counterContainer.gameObject.activeSelf; }
			set { _counterContainer.SafeSetActive(value); }
		}

		public int Count
		{
			set
			{
				// Setting a count always shows the counter, and only one label gets text. For 5,
				// the non-zero label reads "5", the zero label is given null and the tile is
				// untinted. For 0 or below, the zero label reads "0" and the tile is tinted grey.
				HasCounter = true;

				_nonZeroCounterLabel.SafeSetTextOrDeactivate(value > 0 ? value.ToString() : null);
				_zeroCounterLabel.SafeSetTextOrDeactivate(value <= 0 ? "0" : null);

				Tinted = value <= 0;
			}
		}

		private static readonly Color LetterTileTintColor = Color.grey;

		public bool Tinted
		{
			set
			{
				// IsTinted is recorded even when there is no sprite to recolour.
				IsTinted = value;
				if (LetterTileSprite != null)
				{
					LetterTileSprite.color = value ? LetterTileTintColor : Color.white;
				}
			}
		}

		public bool IsTinted { get; private set; }

		/// <summary>
		/// Effect a prize plan plays on the letters the player does not own yet.
		/// </summary>
		public ParticleSystem LetterAnimation { get { return _letterAnimation; } }

		public bool ButtonEnabled
		{
			set
			{ 
				// Write-only; it does nothing when no button is assigned.
				if (_letterButton != null)
				{
					_letterButton.enabled = value;
				}
			}
		}

		#region Handlers

		protected override void Awake()
		{
			// Base Awake hides the reward effects before the click handler is registered.
			base.Awake();

			_letterButton.RegisterOnClickDelegateIfButtonNotNull(OnLetterButtonPressed);
		}

		private void OnLetterButtonPressed()
		{
			// CommodityKey is read at click time, so a key assigned after creation is the one
			// sent.
			LetterPressed.InvokeIfNotNull(this, new LetterPressedEventArgs(CommodityKey));
		}

		#endregion

		public void PlayRewardAnimation()
		{
			_rewardAnimation.Play();
		}

		public void PlayTutorialRewardAnimation( Action onComplete = null )
		{
			// With no tutorial animation assigned, the callback runs at once, so the caller's
			// follow-up still happens.
			if ( _tutorialRewardAnimation != null )
				_tutorialRewardAnimation.Play(onComplete);
			else
				onComplete.SafeCall();
		}
	}
}
