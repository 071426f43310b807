/*
 * A singleton front for the tooltip. The first ShowTooltip creates a TooltipViewController and
 * registers it with ViewManager, and later show and hide calls are forwarded to that controller. A
 * second ShowTooltip overload first maps a ButtonsPanel.Position onto a TooltipPosition.
 * HideTooltip does nothing until a tooltip has been shown once.
 */
using System;
using UnityEngine;
using static MeldeVex.Client.Assets.Scripts.Constants.MenuUISettings.WorldTourMenuUI;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Tooltip
{
	public class TooltipHelper : Singleton<TooltipHelper>
	{
		private TooltipViewController TooltipViewController { get; set; }

		private void Init(Action onComplete = null)
		{
			TooltipViewController = ViewControllerExtensions.InstantiateUiViewController<TooltipViewController>(null, true);
			ViewManager.Instance.AddViewController(TooltipViewController, onComplete);
		}

		public void ShowTooltip(string title, string description, Transform target, bool animated = true, TooltipPosition position = TooltipPosition.Bottom)
		{
			if (TooltipViewController == null)
			{
				// The first show must wait until the controller has been added, so the actual show
				// runs from the onComplete callback, which captures the arguments.
				Init(delegate
				{
					TooltipViewController.ShowTooltip(title, description, target, animated, position);
				});
			}
			else
			{
				TooltipViewController.ShowTooltip(title, description, target, animated, position);
			}
		}

		public void ShowTooltip(string title, string description, Transform target, bool animated, ButtonsPanel.Position panelPosition)
		{
			// convert the panel position into a tooltip position for the new overloaded ShowTooltip method
			var position = GetTooltipPositionFromPanelPosition( panelPosition );
			
			ShowTooltip(title, description, target, animated, position);
		}

		public void HideTooltip(bool animated = true)
		{
			if (TooltipViewController != null)
			{
				TooltipViewController.HideTooltip(animated);
			}
		}
		
		private TooltipPosition GetTooltipPositionFromPanelPosition(ButtonsPanel.Position panelPosition)
		{
			switch (panelPosition)
			{
			case ButtonsPanel.Position.LeftSide:
				return TooltipPosition.Left;
			
			case ButtonsPanel.Position.RightSide:
				return TooltipPosition.Right;
			
			case ButtonsPanel.Position.Bottom:
				return TooltipPosition.Bottom;
			
			// Any panel position other than the three listed falls back to Bottom, which matches
			// GetTipWidget's fallback.
			default:
				return TooltipPosition.Bottom;	
			}
		}
	}
}
