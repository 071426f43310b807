/*
 * Shows experience progress within the current level as a slider and a "current/total" label,
 * optionally animating the change. RefreshXP turns absolute XP into points above the level's
 * start. It then either sets the slider directly or starts Co_AnimateXP, which moves the slider
 * and label, plays particles, and raises ProgressAnimationFinished and the optional callback when
 * done. XpUpdateCoroutine holds the running animation so that a new refresh can stop it.
 * ProgressMessageVisible swaps the slider for a text message.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Utilities;
using System;
using System.Collections;
using UnityEngine.Events;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;

namespace MeldeVex.Client.Assets.Scripts.Components.PlayerHeader
{
	public class XPProgressBarCell : MonoBehaviour
	{
		[Header("Progress Bar")]
		[SerializeField]
		private UIWidget _progressBarWidget;

		[SerializeField]
		private UILabel _xpLabel;

		[SerializeField]
		private UILabel _progressMessageLabel;

		[SerializeField]
		private UISlider _xpSlider;

		[SerializeField]
		private ParticleSystem _xpParticleSystem;

		[SerializeField]
		private UnityEvent _currentProgressFilledEvent;

		/// <summary>
		/// This symbol style is passed to CurrencyFormat for both numbers in the XP label.
		/// </summary>
		private CurrencySymbolType _currencySymbolType = CurrencySymbolType.DollarSign;

		internal event EventHandler ProgressBarActivated;
		internal event EventHandler ProgressAnimationFinished;

		public CurrencySymbolType CurrencySymbolType
		{
			get { return _currencySymbolType; }
			set { _currencySymbolType = value; }
		}

		internal Transform XpNode
		{
			get { return _xpSlider.transform; }
		}

		internal UIWidget ProgressWidget
		{
			get { return _progressBarWidget; }
		}

		internal string ProgressMessage
		{
			set { _progressMessageLabel.SafeSetText(value); }
		}

		internal bool ProgressMessageVisible
		{
			set
			{
				_xpSlider.gameObject.SafeSetActive(!value);
				_progressMessageLabel.gameObject.SafeSetActive(value);
			}
		}

		private Coroutine XpUpdateCoroutine { get; set; }

		internal void RefreshXP(int level, int startXp, int endXp, int currentLevelXp, int nextLevelXp, float duration, Action onComplete = null)
		{
			// For example, level XP from 1000 to 1500 with a start of 1100 and an end of 1400
			// gives a span of 500, a start of 100 and an end of 400, so progress is 0.8.
			int nextLevel = nextLevelXp - currentLevelXp;
			int startPoints = startXp - currentLevelXp;
			int updatedPoints = endXp - currentLevelXp;

			SetProgressLabel(updatedPoints, nextLevel);

			float progress = nextLevel == 0 ? 0 : (float)updatedPoints / nextLevel;
			if (progress >= 1)
			{
				progress = 1;
			}

			// Coroutines cannot start on an inactive object, so an inactive cell jumps to the
			// final value and completes at once.
			if (gameObject.activeInHierarchy)
			{
				this.ProgressBarActivated.InvokeIfNotNull(this);
				if (XpUpdateCoroutine != null)
				{
					// The interrupted run is abandoned, so its onComplete and
					// ProgressAnimationFinished are not raised.
					StopCoroutine(XpUpdateCoroutine);
					_xpParticleSystem.Stop();
				}

				if (duration > 0)
				{
					// When nothing changes, a zero duration skips the loop but still runs the
					// completion steps.
					float time = startPoints == updatedPoints ? 0 : duration;
					XpUpdateCoroutine = StartCoroutine(Co_AnimateXP(startPoints, updatedPoints, nextLevel, time, onComplete));
				}
				else
				{
					_xpSlider.value = progress;
					CoEx.SafeCall(onComplete);
				}
			}
			else
			{
				_xpSlider.value = progress;
				CoEx.SafeCall(onComplete);
			}
		}

		private IEnumerator Co_AnimateXP(int startXP, int endXP, int totalXP, float duration, Action onComplete = null)
		{
			_xpParticleSystem.Play();
			float elapsedTime = 0;
			// A zero-width level gives 0 instead of dividing by zero, as in the non-animated path.
			float startF = totalXP == 0 ? 0 : (float)startXP / (float)totalXP;
			float endF = totalXP == 0 ? 0 : (float)endXP / (float)totalXP;

			while (elapsedTime < duration)
			{
				float t = elapsedTime / duration;
				_xpSlider.value = Mathf.Lerp(startF, endF, t);

				float currentXp = Mathf.Lerp(startXP, endXP, t);

				SetProgressLabel(Mathf.RoundToInt(currentXp), totalXP);

				// Yielding before adding deltaTime makes the first frame show the start value.
				yield return 0;
				elapsedTime += Time.deltaTime;
			}

			// The filled event fires only when the target reaches or passes the end of the level.
			if (endF >= 1f)
			{
				_currentProgressFilledEvent.Invoke();
			}

			_xpSlider.value = endF;
			SetProgressLabel(endXP, totalXP);
			XpUpdateCoroutine = null;
			_xpParticleSystem.Stop();
			this.ProgressAnimationFinished.InvokeIfNotNull(this);
			CoEx.SafeCall(onComplete);
		}

		private void SetProgressLabel(int current, int total)
		{
			string progressMsg = string.Format("{0}/{1}", current.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Long, CurrencySymbolType), total.CurrencyFormat(DecimalExtensions.CurrencyFormatLength.Long, CurrencySymbolType));
			_xpLabel.SafeSetText(progressMsg);
		}
	}
}
