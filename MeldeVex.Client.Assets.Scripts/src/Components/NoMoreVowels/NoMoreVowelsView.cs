/*
 * Drives one serialized UIAnimation: it serves as the skippable intro/outro, and
 * PlayIntroAnimations chains the intro into the idle animation, handing onComplete to the idle
 * call rather than to the intro.
 */
using UnityEngine;
using System;
using MeldeVex.Client.Assets.Scripts.Effects;
using MeldeVex.Client.Assets.Scripts.ViewManagement;

namespace MeldeVex.Client.Assets.Scripts.Components.NoMoreVowels
{
	public class NoMoreVowelsView : View
	{
		[SerializeField]
		private UIAnimation _uiAnimation;
		public override View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get { return View.HardwareBackButtonSupport.Ignore; }
		}
		public override ISkippableIntroOutro IntroOutroAnimation
		{
			get { return this._uiAnimation; }
		}
		public override void PlayIntroAnimations(Action onComplete)
		{
			this._uiAnimation.PlayIntro(() =>
			{
				this._uiAnimation.PlayIdle(onComplete);
			});
		}
	}
}
