// Stand-in for NGUI's UIScrollView, UIDragScrollView, UIDragObject, SpringPanel and UICenterOnChild (the NGUI UI
// library). A scroll view moves its content inside its panel's clip rectangle (the panel's transform and clip offset
// move opposite each other), keeps momentum from scrolling, springs back within bounds, and reports drags. No
// touches are read: presses, drags and scrolls arrive through Press, Drag and Scroll (as UIDragScrollView sends
// them on OnPress, OnDrag and OnScroll).
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public enum DragEffect { None, Momentum, MomentumAndSpring }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public float scrollWheelFactor = 0.25f;
	public float dampenStrength = 9f;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	[System.NonSerialized] protected UIPanel mPanel;
	[System.NonSerialized] protected Vector3 mMomentum = Vector3.zero;
	[System.NonSerialized] protected float mScroll = 0f;
	[System.NonSerialized] protected Bounds mBounds;
	[System.NonSerialized] protected bool mCalculatedBounds = false;
	[System.NonSerialized] protected bool mShouldMove = false;
	[System.NonSerialized] protected bool mPressed = false;
	[System.NonSerialized] bool mDragging = false;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool isDragging
	{
		get { return mPressed && mDragging; }
	}

	/// <summary>The box around the content's widgets, in the scroll view's space.</summary>
	public Bounds bounds
	{
		get
		{
			if (!mCalculatedBounds)
			{
				mCalculatedBounds = true;
				mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform, transform);
			}
			return mBounds;
		}
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted; }
	}

	/// <summary>The momentum left from the last drag or scroll.</summary>
	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set
		{
			mMomentum = value;
			mShouldMove = true;
		}
	}

	public void InvalidateBounds()
	{
		mCalculatedBounds = false;
	}

	/// <summary>Moves the content so that its contentPivot corner sits at the same corner of the clip rectangle.</summary>
	public void ResetPosition()
	{
		mCalculatedBounds = false;
		var pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y);
	}

	/// <summary>Scrolls to a place: 0 shows the content's left (top) edge, 1 its right (bottom) edge.</summary>
	void SetDragAmount(float x, float y)
	{
		if (panel == null) return;
		DisableSpring();
		var b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		var clip = mPanel.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		float left = b.min.x + hx;
		float right = b.max.x - hx;
		float bottom = b.min.y + hy;
		float top = b.max.y - hy;
		if (mPanel.clipping == UIDrawCall.Clipping.SoftClip)
		{
			left -= mPanel.clipSoftness.x;
			right += mPanel.clipSoftness.x;
			bottom -= mPanel.clipSoftness.y;
			top += mPanel.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x);
		float oy = Mathf.Lerp(top, bottom, y);
		var pos = transform.localPosition;
		if (canMoveHorizontally) pos.x += clip.x - ox;
		if (canMoveVertically) pos.y += clip.y - oy;
		transform.localPosition = pos;
		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;
		var cr = mPanel.baseClipRegion;
		mPanel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
	}

	/// <summary>Moves the content by the offset (in the scroll view's parent space).</summary>
	void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel == null) return;
		var co = mPanel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		mPanel.clipOffset = co;
	}

	/// <summary>Brings the content back inside the clip rectangle, at once or (with a spring drag effect) by springing.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null) return false;
		var b = bounds;
		var constraint = mPanel.CalculateConstrainOffset(b.min, b.max);
		if (!canMoveHorizontally) constraint.x = 0f;
		if (!canMoveVertically) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;
		if (!instant && dragEffect == DragEffect.MomentumAndSpring)
		{
			var pos = transform.localPosition + constraint;
			pos.x = Mathf.Round(pos.x);
			pos.y = Mathf.Round(pos.y);
			SpringPanel.Begin(mPanel.gameObject, pos, 8f);
		}
		else
		{
			MoveRelative(constraint);
			if (Mathf.Abs(constraint.x) > 0.01f) mMomentum.x = 0;
			if (Mathf.Abs(constraint.y) > 0.01f) mMomentum.y = 0;
			mScroll = 0f;
		}
		return true;
	}

	void DisableSpring()
	{
		var sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	/// <summary>A touch went down on (true) or up from (false) the content.</summary>
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (pressed)
		{
			mPressed = true;
			mDragging = false;
			mMomentum = Vector3.zero;
			mScroll = 0f;
			DisableSpring();
			mCalculatedBounds = false;
			mShouldMove = true;
			return;
		}
		bool wasDragging = mDragging;
		mPressed = false;
		mDragging = false;
		if (restrictWithinPanel && mPanel != null && mPanel.clipping != UIDrawCall.Clipping.None) RestrictWithinBounds(dragEffect == DragEffect.None);
		if (wasDragging && onDragFinished != null) onDragFinished();
	}

	/// <summary>The pressed touch moved: the drag starts (no touch positions are read here, so the content stays).</summary>
	public void Drag()
	{
		if (!enabled || !gameObject.activeInHierarchy || !mPressed || mDragging) return;
		mDragging = true;
		if (onDragStarted != null) onDragStarted();
	}

	/// <summary>The wheel turned: the content gains momentum along its movement.</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
		DisableSpring();
		mShouldMove = true;
		if (Mathf.Sign(mScroll) != Mathf.Sign(delta)) mScroll = 0f;
		mScroll += delta * scrollWheelFactor;
	}

	/// <summary>Spends the momentum, restricts the content to the bounds, and reports when it stops moving.</summary>
	void LateUpdate()
	{
		if (!mShouldMove || mPressed || panel == null) return;
		float delta = Time.deltaTime;
		if (mMomentum.magnitude > 0.0001f || Mathf.Abs(mScroll) > 0.0001f)
		{
			// Momentum is kept in world units, as the wheel gives it; the move is made in the content's own units.
			if (canMoveHorizontally && !canMoveVertically) mMomentum -= transform.TransformDirection(new Vector3(mScroll * 0.05f, 0f, 0f));
			else mMomentum -= transform.TransformDirection(new Vector3(0f, mScroll * 0.05f, 0f));
			mScroll = NGUIMath.SpringLerp(mScroll, 0f, 20f, delta);
			var offset = NGUIMath.SpringDampen(ref mMomentum, dampenStrength, delta);
			var relative = transform.InverseTransformPoint(offset) - transform.InverseTransformPoint(Vector3.zero);
			if (!canMoveHorizontally) relative.x = 0f;
			if (!canMoveVertically) relative.y = 0f;
			relative.z = 0f;
			MoveRelative(relative);
			if (restrictWithinPanel && mPanel.clipping != UIDrawCall.Clipping.None) RestrictWithinBounds(false);
		}
		else
		{
			mScroll = 0f;
			mMomentum = Vector3.zero;
			var sp = GetComponent<SpringPanel>();
			if (sp != null && sp.enabled) return;
			mShouldMove = false;
			if (onStoppedMoving != null) onStoppedMoving();
		}
	}
}

/// <summary>Passes the presses, drags and scrolls sent to its object on to a scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(transform);
	}

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled) scrollView.Press(pressed);
	}

	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && enabled) scrollView.Drag();
	}

	void OnScroll(float delta)
	{
		if (scrollView != null && enabled) scrollView.Scroll(delta);
	}
}

/// <summary>Drags a target transform around with the touch; no touches are read here, so it never moves.</summary>
public class UIDragObject : MonoBehaviour
{
	/// <summary>Stops the drag's momentum: there is none here.</summary>
	public void CancelMovement()
	{
	}
}

/// <summary>Springs a panel's transform to a target position, moving its clip offset the opposite way.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		var trans = transform;
		var before = trans.localPosition;
		var after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
		bool done = false;
		if ((after - target).sqrMagnitude < 0.01f)
		{
			after = target;
			enabled = false;
			done = true;
		}
		trans.localPosition = after;
		var panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			var cr = panel.clipOffset;
			cr.x -= after.x - before.x;
			cr.y -= after.y - before.y;
			panel.clipOffset = cr;
		}
		if (done && onFinished != null) onFinished();
	}

	/// <summary>Starts (or retargets) the spring on the object; onFinished is cleared.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Springs its scroll view so that a child sits in the middle of the clip rectangle.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	[System.NonSerialized] GameObject mCenteredObject;

	public GameObject centeredObject
	{
		get { return mCenteredObject; }
	}

	public void CenterOn(Transform target)
	{
		var scrollView = NGUITools.FindInParents<UIScrollView>(transform);
		if (target == null || scrollView == null || scrollView.panel == null)
		{
			mCenteredObject = null;
			return;
		}
		var corners = scrollView.panel.worldCorners;
		var panelCenter = (corners[2] + corners[0]) * 0.5f;
		var panelTrans = scrollView.panel.cachedTransform;
		mCenteredObject = target.gameObject;
		var localOffset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(panelCenter);
		if (!scrollView.canMoveHorizontally) localOffset.x = 0f;
		if (!scrollView.canMoveVertically) localOffset.y = 0f;
		localOffset.z = 0f;
		SpringPanel.Begin(scrollView.panel.gameObject, panelTrans.localPosition - localOffset, springStrength).onFinished = onFinished;
	}
}
