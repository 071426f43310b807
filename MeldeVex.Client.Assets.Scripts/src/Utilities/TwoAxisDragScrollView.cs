/*
 * Forwards NGUI press, drag and scroll events from this object to up to two scroll views, one for
 * each axis. Presses and wheel scrolls go to both views, while each drag goes to just one of them.
 */
using UnityEngine;
using MeldeVex.Client.Assets.Scripts.Extensions;

namespace MeldeVex.Client.Assets.Scripts.Utilities
{
	public class TwoAxisDragScrollView : MonoBehaviour
	{
		[SerializeField]
		private UIScrollView _horizontalScrollView;

		[SerializeField]
		private UIScrollView _verticalScrollView;

		public UIScrollView HorizontalScrollView
		{
			get
			{
				return _horizontalScrollView;
			}
			set
			{
				_horizontalScrollView = value;
			}
		}

		public UIScrollView VerticalScrollView
		{
			get
			{
				return _verticalScrollView;
			}
			set
			{
				_verticalScrollView = value;
			}
		}

		private void OnPress(bool pressed)
		{
			if (_horizontalScrollView != null)
			{
				_horizontalScrollView.Press(pressed);
			}

			if (_verticalScrollView != null)
			{
				_verticalScrollView.Press(pressed);
			}
		}

		private void OnDrag(Vector2 delta)
		{
			// Ties go to vertical: a delta of (3, 3) or (0, 0) drags the vertical view, while (5,
			// -2) drags the horizontal one.
			if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
			{
				if (_horizontalScrollView != null)
				{
					_horizontalScrollView.Drag();
				}
			}
			else
			{
				if (_verticalScrollView != null)
				{
					_verticalScrollView.Drag();
				}
			}
		}

		private void OnScroll(float delta)
		{
			if (_horizontalScrollView != null)
			{
				_horizontalScrollView.Scroll(delta);
			}

			if (_verticalScrollView != null)
			{
				_verticalScrollView.Scroll(delta);
			}
		}
	}

	
}
