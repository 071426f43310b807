/*
 * Places and fills the tooltip's widgets. SetTarget picks one of four tip widgets for the
 * requested side and moves the tip and body onto the target's world position. It then shifts the
 * dialog so the body stays inside an optional safe area and realigns the dialog against the tip.
 * Title and description are write-only and go straight to their labels. Whether the tooltip counts
 * as showing is read from the body widget's active state.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.ViewManagement;
using TorneVik.Common;
using MeldeVex.Client.Assets.Scripts.Extensions.CymetecExtensions;
using MeldeVex.Client.Assets.Scripts.Extensions;
using MeldeVex.Client.Assets.Scripts.Extensions.NGUIExtensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities.Tooltip
{
	public class TooltipView : View
	{
		[SerializeField]
		private UIWidget _safeArea;

		[SerializeField]
		private UIWidget _bodyWidget;

		[SerializeField]
		private UIWidget _dialogWidget;

		[SerializeField]
		private UIWidget _topTipWidget;

		[SerializeField]
		private UIWidget _bottomTipWidget;

		[SerializeField]
		private UIWidget _leftTipWidget;

		[SerializeField]
		private UIWidget _rightTipWidget;

		[SerializeField]
		private UILabel _tooltipTitleLabel;

		[SerializeField]
		private UILabel _tooltipDescriptionLabel;

		private TooltipPosition CurrentPosition { get; set; }

		public override View.HardwareBackButtonSupport HardwareBackButtonResponse
		{
			get
			{
				return View.HardwareBackButtonSupport.Ignore;
			}
		}

		internal bool IsToolTipShowing
		{
			get
			{
				return _bodyWidget.gameObject.activeInHierarchy;
			}
		}

		internal string Title
		{
			set
			{
				_tooltipTitleLabel.SafeSetText(value);
			}
		}

		internal string Description
		{
			set
			{
				_tooltipDescriptionLabel.SafeSetText(value);
			}
		}

		internal void SetTarget(Transform target, TooltipPosition position)
		{
			// A null target leaves the position, tip and placement unchanged; the controller still
			// makes the view visible afterwards.
			if (target == null)
			{
				return;
			}

			CurrentPosition = position;
			// CurrentPosition must be set before ActivateTipWidget and GetTipWidget read it.
			ActivateTipWidget();
			var tipWidget = GetTipWidget(CurrentPosition);

			tipWidget.transform.position = target.position;
			_bodyWidget.transform.position = target.position;
			// The tip's position after the move equals the target position, and it serves as the
			// anchor for the dialog.
			FitSafeArea(tipWidget.transform.position);
		}

		private void ActivateTipWidget()
		{
			SetAllTipActive(false);
			var tipWidget = GetTipWidget(CurrentPosition);
			tipWidget.SafeActivate();
			// Resetting to the parent's origin keeps an offset from an earlier placement from
			// carrying over.
			tipWidget.transform.localPosition = Vector3.zero;
		}

		private void FitSafeArea(Vector3 targetPos)
		{
			if (_safeArea != null)
			{
				// Body bounds are taken in the safe area's local space, so both boxes are compared
				// in the same coordinates.
				Bounds bodyBounds = _bodyWidget.CalculateBounds(_safeArea.transform);
				Bounds safeBounds = _safeArea.CalculateBounds();
				
				float x = 0f;
				float y = 0f;
				
				// Right overflow is checked before left, so a body wider than the safe area is
				// only pulled in from the right. Example: body max x of 520 against safe max x of
				// 480 gives x = -40, a 40-unit shift left.
				if (bodyBounds.max.x > safeBounds.max.x)
				{
					x = safeBounds.max.x - bodyBounds.max.x;
				}
				else if(bodyBounds.min.x < safeBounds.min.x)
				{
					x = safeBounds.min.x - bodyBounds.min.x;
				}

				if (bodyBounds.max.y > safeBounds.max.y)
				{
					y = safeBounds.max.y - bodyBounds.max.y;
				}
				else if(bodyBounds.min.y < safeBounds.min.y)
				{
					y = safeBounds.min.y - bodyBounds.min.y;
				}
				
				// The local correction becomes a world-space direction (rotation and scale, no
				// translation) before it is added to world positions.
				Vector3 delta = _safeArea.transform.localToWorldMatrix.MultiplyVector(new Vector3(x, y, 0f));

				_dialogWidget.transform.position = GetFinalDialogPosition(targetPos, delta);
			}
		}

		private Vector3 GetFinalDialogPosition(Vector3 targetPos, Vector3 delta)
		{
			// First adjust for bounds
			Vector3 t = targetPos;
			t.x += delta.x;
			t.y += delta.y;
            // The dialog is moved here first so that its worldCorners, read below, reflect the
            // clamped position.
            _dialogWidget.transform.position = t;

			// Then realign
			UIWidget tipWidget = GetTipWidget(CurrentPosition);

			Vector3 tipDelta = Vector3.zero;

			// NGUI orders worldCorners bottom-left, top-left, top-right, bottom-right. Each case
			// measures from the tip's corner 1 to a dialog corner and moves along that side's axis
			// only, so the safe-area shift on the other axis is kept.
			switch (CurrentPosition)
			{
				case TooltipPosition.Left:
					tipDelta = tipWidget.worldCorners[1] - _dialogWidget.worldCorners[0];
					t.x += tipDelta.x;
					break;
				case TooltipPosition.Right:
					tipDelta = tipWidget.worldCorners[1] - _dialogWidget.worldCorners[3];
					t.x += tipDelta.x;					
					break;
				case TooltipPosition.Top:
					tipDelta = tipWidget.worldCorners[1] - _dialogWidget.worldCorners[1];
					t.y += tipDelta.y;
					break;
				case TooltipPosition.Bottom:
					tipDelta = tipWidget.worldCorners[1] - _dialogWidget.worldCorners[0];
					t.y += tipDelta.y;
					break;
			}

			return t;
		}

		private UIWidget GetTipWidget(TooltipPosition position)
		{
			switch (position)
			{
				case TooltipPosition.Top:
					return _topTipWidget;
				case TooltipPosition.Bottom:
					return _bottomTipWidget;
				case TooltipPosition.Left:
					return _leftTipWidget;
				case TooltipPosition.Right:
					return _rightTipWidget;
				// Unknown positions fall back to the bottom tip.
				default:
					return _bottomTipWidget;
			}
		}

		private void SetAllTipActive(bool show)
		{
			// All four are cleared so that only the tip activated afterwards stays visible.
			_topTipWidget.SafeSetActive(show);
			_bottomTipWidget.SafeSetActive(show);
			_leftTipWidget.SafeSetActive(show);
			_rightTipWidget.SafeSetActive(show);
		}
	}
}
