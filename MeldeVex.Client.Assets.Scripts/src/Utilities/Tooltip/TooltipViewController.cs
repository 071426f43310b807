/*
 * Owns the tooltip view. ShowTooltip fills the labels, places the view at the target, makes it
 * visible and starts a three-second auto-hide timer. While the view is on screen, it listens to
 * the UIService's global press event and hides the tooltip on any press. The handler is attached
 * in ViewDidAppear and detached in ViewWillDisappear, so it is only active between those two
 * callbacks.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Services.UI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Tooltip
{
	public class TooltipViewController : ViewManagement.ViewController
	{
		private Coroutine ScheduledTooltipHideCoroutine { get; set; }

		private bool IsToolTipShowing
		{
			get
			{
				TooltipView view = GetView<TooltipView>();
				return view != null && view.IsToolTipShowing;
			}
		}

		protected override void ViewDidLoad()
		{
			// The panel is created at the tooltip depth taken from UISettings.
			AddViewControllerPanel(UISettings.BaseDepths.TooltipPanelDepth, true);
		}

		protected override void ViewDidAppear()
		{
			Singleton<UIService>.Instance.UIGenericEventHandler.onPress += ScreenPressedHandler;
		}

		protected override void ViewWillDisappear()
		{
			Singleton<UIService>.Instance.UIGenericEventHandler.onPress -= ScreenPressedHandler;
		}
		
		private void UpdateTooltip(string title, string description)
		{
			TooltipView view = GetView<TooltipView>();
			
			view.Title = title;
			view.Description = description;
		}

		public void ShowTooltip(string title, string description, Transform target, bool animated = true, TooltipPosition position = TooltipPosition.Bottom)
		{
			UpdateTooltip(title, description);
			TooltipView view = GetView<TooltipView>();
			view.SetTarget(target, position);
			SetViewIsVisible(true, animated);
			
			// Each show restarts the timer, so repeated shows each get the full three seconds.
			ScheduleTooltipHide();
		}

		public void HideTooltip(bool animated = true)
		{
			// Stopping the timer first means a manual hide leaves no pending auto-hide behind.
			CancelScheduledTooltipHide();
			
			SetViewIsVisible(false, animated);
		}

		private void ScheduleTooltipHide()
		{
			// in rare cases, user slides pressed finger off HUD buttons and the tooltip viewcontroller never receives an ondismiss event, leaving the tooltip floating on the screen randomly
			// as a cleanup measure, a short timer dismisses the tooltip if it stays open for this long
			CancelScheduledTooltipHide();

			ScheduledTooltipHideCoroutine = CoEx.StartCoroutine(this, CoEx.Co_WaitForSeconds( 3.0f ), () => { HideTooltip(); });
		}

		private void CancelScheduledTooltipHide()
		{
			if (ScheduledTooltipHideCoroutine != null)
			{
				StopCoroutine(ScheduledTooltipHideCoroutine);
				ScheduledTooltipHideCoroutine = null;
			}
		}

		private void ScreenPressedHandler(GameObject go, bool isPressed)
		{
			// isPressed is not checked, so both press-down and release hide a showing tooltip.
			if (!IsToolTipShowing)
			{
				return;
			}

			HideTooltip();
		}
	}
}
