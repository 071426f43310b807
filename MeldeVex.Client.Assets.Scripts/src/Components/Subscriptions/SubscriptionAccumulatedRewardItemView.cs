/*
 * View for one accumulated subscription reward that plays a left-hand or right-hand intro
 * animation. Init chooses which animation to use. PlayIntroAnimation then runs it as a skippable
 * coroutine after a configurable delay and calls back when it is done.
 */
using System;
using System.Collections;
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Components.Coroutines;
using MeldeVex.Client.Assets.Scripts.Components.RewardMoments;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.Subscriptions
{
	public class SubscriptionAccumulatedRewardItemView : View
	{
		[SerializeField] private GeneralRewardViewItem _rewardItemPrefab = null;
		[SerializeField] private UIAnimation _introAnimationLeft = null;
		[SerializeField] private UIAnimation _introAnimationRight = null;
		[SerializeField] private float _introDelay = 0f;
		[SerializeField] private GameObject _rewardParent = null;

		private UIAnimation _activeAnimation = null;

		internal GeneralRewardViewItem RewardItemPrefab
		{
			get { return _rewardItemPrefab; }
		}

		internal Transform RewardItemParent
		{
			get { return _rewardParent.transform; }
		}

		public override HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return HardwareBackButtonSupport.Ignore; }
		}

		internal void Init(AccumulatedRewardsClaimAnimationVariety variety)
		{
			// Any variety other than Left uses the right-hand animation.
			_activeAnimation = (variety == AccumulatedRewardsClaimAnimationVariety.Left)
				? _introAnimationLeft
				: _introAnimationRight;
		}

		public ISkippableCoroutineEnumerator PlayIntroAnimation(Action onComplete)
		{
			return SkippableCoroutineHelper.StartSkippableCoroutine(this, Co_PlayIntroAnimation(onComplete), null);
		}

		/// <summary>
		/// If Init was never called, or the chosen animation is missing, there is no delay or
		/// animation and onComplete is called at once.
		/// </summary>
		private IEnumerator Co_PlayIntroAnimation(Action onComplete)
		{
			if (_activeAnimation != null)
			{
				// Jumping to the intro start first holds the item in its starting pose during the
				// delay.
				_activeAnimation.JumpToIntroStart();
				yield return new WaitForSeconds(_introDelay);
				yield return SkippableAnimationHelper.PlayIntroAsSkippableCoroutine(_activeAnimation, null);
			}
			onComplete.SafeCall();
		}
	}
}
