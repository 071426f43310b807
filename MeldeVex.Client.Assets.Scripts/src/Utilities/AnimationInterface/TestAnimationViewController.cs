/*
 * View controller for trying out view transitions from an editor button. It alternates visibility
 * on each press and raises inspector-assigned events once an intro or outro has finished.
 */
using UnityEngine.Events;
using MeldeVex.Client.Assets.Scripts.Attributes;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using System;

namespace MeldeVex.Client.Assets.Scripts.Utilities.AnimationInterface
{
	public class TestAnimationViewController : ViewManagement.ViewController
	{
		[UnityEngine.SerializeField] private bool _nextVisibility;
		[UnityEngine.SerializeField] private UnityEvent _onIntroCompleteEvent;
		[UnityEngine.SerializeField] private UnityEvent _onOutroCompleteEvent;

		[EditorButton]
		public void ToggleVisibility(Action onComplete = null)
		{
			// Uses the stored value and then flips it, so each press does the opposite of the
			// last; with the default false, the first press hides the view.
			var tmp = _nextVisibility;
			_nextVisibility = !_nextVisibility;
			SetViewIsVisible(tmp, true, () =>
			{
				CoEx.SafeCall(onComplete);
			});
		}

		public override void SetViewIsVisible( bool visible, bool animated, Action onComplete = null )
		{
			// The intro or outro event fires before the caller's own callback, chosen by the
			// visibility that was requested.
			base.SetViewIsVisible( visible, animated, () =>
			{
				if( visible )
				{
					IntroCompleted();
				}
				else
				{
					OutroCompleted();
				}

				CoEx.SafeCall(onComplete);
			});
		}

		private void IntroCompleted()
		{
			WoFDebug.Log("intro completed " + this, this);
			if (_onIntroCompleteEvent != null)
			{
				_onIntroCompleteEvent.Invoke();
			}
		}

		private void OutroCompleted()
		{
			WoFDebug.Log("outro completed " + this, this);
			if (_onOutroCompleteEvent != null)
			{
				_onOutroCompleteEvent.Invoke();
			}
		}
	}
}
