// Stand-in for NGUI's UIScrollView, UIDragScrollView, UIDragObject, SpringPanel and UICenterOnChild (the NGUI UI
// library). A scroll view sits on a panel and scrolls the content under it: to show content further on, the panel's
// transform moves one way and its clip offset the other, so the visible area stays put. Momentum from the wheel carries
// the content on and dies away; released content is brought back inside the visible area. No touches are read:
// presses, drags and wheel turns arrive through Press, Drag and Scroll (UIDragScrollView passes on OnPress, OnDrag and
// OnScroll).
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical }

	public enum DragEffect { None, MomentumAndSpring }

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	/// <summary>With MomentumAndSpring, released content springs back inside the visible area; with None it jumps.</summary>
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public bool restrictWithinPanel = true;
	public float scrollWheelFactor = 1f;
	/// <summary>How fast momentum dies away: it shrinks by e^(-dampenStrength) each second.</summary>
	public float dampenStrength = 5f;
	/// <summary>The corner of the content that ResetPosition puts at the same corner of the visible area.</summary>
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	public OnDragNotification onStoppedMoving;

	/// <summary>UI units per second.</summary>
	Vector3 mMomentum = Vector3.zero;
	bool mMoving;
	bool mPressed;
	bool mDragging;
	Bounds? mBounds;

	public UIPanel panel
	{
		get { return GetComponent<UIPanel>(); }
	}

	public bool isDragging
	{
		get { return mPressed && mDragging; }
	}

	public bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal; }
	}

	public bool canMoveVertically
	{
		get { return movement == Movement.Vertical; }
	}

	public Vector3 currentMomentum
	{
		get { return mMomentum; }
		set
		{
			mMomentum = value;
			mMoving = true;
		}
	}

	/// <summary>The box around the content's widgets in the scroll view's space, measured again after InvalidateBounds.</summary>
	Bounds bounds
	{
		get
		{
			if (mBounds == null) mBounds = NGUIMath.CalculateRelativeWidgetBounds(transform);
			return mBounds.Value;
		}
	}

	public void InvalidateBounds()
	{
		mBounds = null;
	}

	/// <summary>Scrolls so that the content's contentPivot corner sits at the same corner of the visible area.</summary>
	public void ResetPosition()
	{
		if (panel == null) return;
		InvalidateBounds();
		StopSpring();
		var b = bounds;
		var area = panel.finalClipRegion;
		var pv = NGUIMath.GetPivotOffset(contentPivot);
		float x = area.x + (pv.x - 0.5f) * area.z - Mathf.Lerp(b.min.x, b.max.x, pv.x);
		float y = area.y + (pv.y - 0.5f) * area.w - Mathf.Lerp(b.min.y, b.max.y, pv.y);
		Move(new Vector3(x, y, 0f));
	}

	/// <summary>Moves the content by offset (only along the ways it can move), keeping the visible area where it is.</summary>
	void Move(Vector3 offset)
	{
		if (!canMoveHorizontally) offset.x = 0f;
		if (!canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		transform.localPosition += offset;
		var p = panel;
		if (p != null) p.clipOffset -= new Vector2(offset.x, offset.y);
	}

	/// <summary>Brings the content inside the visible area when it is smaller, or over the whole of it when larger:
	/// at once when instant or without a spring effect, else by springing. False when it was already in place.</summary>
	public bool RestrictWithinBounds(bool instant)
	{
		if (panel == null) return false;
		var b = bounds;
		var area = panel.finalClipRegion;
		var offset = new Vector3(
			canMoveHorizontally ? Constrain(b.min.x, b.max.x, area.x - area.z * 0.5f, area.x + area.z * 0.5f) : 0f,
			canMoveVertically ? Constrain(b.min.y, b.max.y, area.y - area.w * 0.5f, area.y + area.w * 0.5f) : 0f,
			0f);
		if (offset.sqrMagnitude < 0.01f) return false;
		if (!instant && dragEffect == DragEffect.MomentumAndSpring)
		{
			SpringPanel.Begin(gameObject, transform.localPosition + offset, 8f);
		}
		else
		{
			Move(offset);
			mMomentum = Vector3.zero;
		}
		return true;
	}

	/// <summary>How far [min, max] must move to lie inside [areaMin, areaMax], or to cover it when it is longer.</summary>
	static float Constrain(float min, float max, float areaMin, float areaMax)
	{
		bool longer = max - min > areaMax - areaMin;
		if (longer ? min > areaMin : min < areaMin) return areaMin - min;
		if (longer ? max < areaMax : max > areaMax) return areaMax - max;
		return 0f;
	}

	void StopSpring()
	{
		var sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
	}

	/// <summary>A touch went down on (true) or came up from (false) the content.</summary>
	public void Press(bool pressed)
	{
		if (!enabled || !gameObject.activeInHierarchy) return;
		if (pressed)
		{
			mPressed = true;
			mDragging = false;
			mMomentum = Vector3.zero;
			StopSpring();
			InvalidateBounds();
			return;
		}
		bool wasDragging = mDragging;
		mPressed = false;
		mDragging = false;
		mMoving = true;
		if (restrictWithinPanel && panel != null && panel.hasClipping) RestrictWithinBounds(dragEffect == DragEffect.None);
		if (wasDragging && onDragFinished != null) onDragFinished();
	}

	/// <summary>The pressed touch moved: the drag starts. No touch positions are read, so the content stays.</summary>
	public void Drag()
	{
		if (!enabled || !gameObject.activeInHierarchy || !mPressed || mDragging) return;
		mDragging = true;
		if (onDragStarted != null) onDragStarted();
	}

	/// <summary>The wheel turned by delta: the content gains delta * scrollWheelFactor * 100 UI units per second along
	/// the way it moves (left or down for a positive delta).</summary>
	public void Scroll(float delta)
	{
		if (!enabled || !gameObject.activeInHierarchy || scrollWheelFactor == 0f) return;
		StopSpring();
		float speed = -delta * scrollWheelFactor * 100f;
		if (canMoveVertically) mMomentum.y += speed;
		else mMomentum.x += speed;
		mMoving = true;
	}

	/// <summary>Carries the released content on by its momentum, which dies away; reports once when it has stopped.</summary>
	void LateUpdate()
	{
		if (!mMoving || mPressed || panel == null) return;
		if (mMomentum.sqrMagnitude > 1f)
		{
			float dt = Time.deltaTime;
			Move(mMomentum * dt);
			mMomentum *= (float)System.Math.Exp(-dampenStrength * dt);
			if (restrictWithinPanel && panel.hasClipping) RestrictWithinBounds(false);
			return;
		}
		mMomentum = Vector3.zero;
		var sp = GetComponent<SpringPanel>();
		if (sp != null && sp.enabled) return;
		mMoving = false;
		if (onStoppedMoving != null) onStoppedMoving();
	}
}

/// <summary>Passes the presses, drags and wheel turns sent to its object on to a scroll view (the one above it when none is set).</summary>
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
	/// <summary>Stops the drag's movement: there is none here.</summary>
	public void CancelMovement()
	{
	}
}

/// <summary>Moves a panel's transform towards a target position, its clip offset moving the other way (as a scroll view
/// moves its content), and calls onFinished on arrival.</summary>
public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update()
	{
		var before = transform.localPosition;
		var after = NGUIMath.SpringLerp(before, target, strength, Time.deltaTime);
		bool arrived = (after - target).sqrMagnitude < 0.01f;
		if (arrived) after = target;
		transform.localPosition = after;
		var panel = GetComponent<UIPanel>();
		if (panel != null) panel.clipOffset -= new Vector2(after.x - before.x, after.y - before.y);
		if (!arrived) return;
		enabled = false;
		if (onFinished != null) onFinished();
	}

	/// <summary>Starts the object's spring towards pos (or sends it to pos instead), with no onFinished.</summary>
	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		var sp = NGUITools.AddMissingComponent<SpringPanel>(go);
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}

/// <summary>Springs the scroll view above it so that a child sits in the middle of the visible area.</summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	public GameObject centeredObject { get; private set; }

	public void CenterOn(Transform target)
	{
		var scrollView = NGUITools.FindInParents<UIScrollView>(transform);
		var panel = scrollView != null ? scrollView.panel : null;
		centeredObject = target != null && panel != null ? target.gameObject : null;
		if (centeredObject == null) return;
		var c = panel.worldCorners;
		var offset = panel.transform.InverseTransformPoint(target.position) - panel.transform.InverseTransformPoint((c[0] + c[2]) * 0.5f);
		if (!scrollView.canMoveHorizontally) offset.x = 0f;
		if (!scrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(panel.gameObject, panel.transform.localPosition - offset, springStrength).onFinished = onFinished;
	}
}
