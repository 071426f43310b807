// Stand-in for NGUI's UIRect (the NGUI UI library): the base of widgets and panels, with its four anchors.
// Anchored rectangles follow their targets' sides each frame (and when UpdateAnchors is called).
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		[NonSerialized] public UIRect rect;

		public AnchorPoint() { }

		public AnchorPoint(float relative) { this.relative = relative; }

		/// <summary>The target's left, top, right and bottom side midpoints in relativeTo's space; null for a plain transform.</summary>
		public Vector3[] GetSides(Transform relativeTo)
		{
			return target != null && rect != null ? rect.GetSides(relativeTo) : null;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	[NonSerialized] Transform mTrans;
	[NonSerialized] bool mAnchorsCached;

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	public abstract float alpha { get; set; }

	/// <summary>The alpha with every parent rectangle's alpha applied.</summary>
	public virtual float finalAlpha
	{
		get
		{
			var p = parent;
			return p != null ? p.finalAlpha * alpha : alpha;
		}
	}

	/// <summary>The nearest rectangle (widget or panel) above this one.</summary>
	public UIRect parent
	{
		get { return cachedTransform.parent != null ? NGUITools.FindInParents<UIRect>(cachedTransform.parent) : null; }
	}

	public UIRoot root
	{
		get { return NGUITools.FindInParents<UIRoot>(cachedTransform); }
	}

	public abstract Vector3[] localCorners { get; }

	/// <summary>The local corners placed in the world by this rectangle's transform.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			var corners = localCorners;
			var t = cachedTransform;
			for (int i = 0; i < 4; ++i) corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}

	public bool isAnchored
	{
		get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; }
	}

	/// <summary>Alphas are worked out when read, so nothing is cached to drop.</summary>
	public virtual void Invalidate(bool includeChildren)
	{
	}

	public virtual Vector3[] GetSides(Transform relativeTo)
	{
		var corners = worldCorners;
		var sides = new Vector3[4];
		sides[0] = Vector3.Lerp(corners[0], corners[1], 0.5f);
		sides[1] = Vector3.Lerp(corners[1], corners[2], 0.5f);
		sides[2] = Vector3.Lerp(corners[2], corners[3], 0.5f);
		sides[3] = Vector3.Lerp(corners[3], corners[0], 0.5f);
		if (relativeTo != null)
		{
			for (int i = 0; i < 4; ++i) sides[i] = relativeTo.InverseTransformPoint(sides[i]);
		}
		return sides;
	}

	/// <summary>Where an anchor's plain-transform target sits in the given space.</summary>
	protected Vector3 GetLocalPos(AnchorPoint ac, Transform trans)
	{
		return trans != null ? trans.InverseTransformPoint(ac.target.position) : ac.target.position;
	}

	/// <summary>Anchors every side to the target's matching side.</summary>
	public void SetAnchor(Transform t)
	{
		SetAnchor(t, 0, 0, 0, 0);
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		SetAnchor(go != null ? go.transform : null, left, bottom, right, top);
	}

	void SetAnchor(Transform t, int left, int bottom, int right, int top)
	{
		leftAnchor.target = t;
		rightAnchor.target = t;
		topAnchor.target = t;
		bottomAnchor.target = t;
		leftAnchor.relative = 0f;
		rightAnchor.relative = 1f;
		bottomAnchor.relative = 0f;
		topAnchor.relative = 1f;
		leftAnchor.absolute = left;
		rightAnchor.absolute = right;
		bottomAnchor.absolute = bottom;
		topAnchor.absolute = top;
		ResetAnchors();
		UpdateAnchors();
	}

	/// <summary>Looks up the rectangles behind the anchor targets again.</summary>
	public void ResetAnchors()
	{
		mAnchorsCached = true;
		leftAnchor.rect = leftAnchor.target ? leftAnchor.target.GetComponent<UIRect>() : null;
		bottomAnchor.rect = bottomAnchor.target ? bottomAnchor.target.GetComponent<UIRect>() : null;
		rightAnchor.rect = rightAnchor.target ? rightAnchor.target.GetComponent<UIRect>() : null;
		topAnchor.rect = topAnchor.target ? topAnchor.target.GetComponent<UIRect>() : null;
	}

	public void UpdateAnchors()
	{
		if (!mAnchorsCached) ResetAnchors();
		if (isAnchored) OnAnchor();
	}

	/// <summary>Moves and sizes the rectangle to its anchors.</summary>
	protected abstract void OnAnchor();

	/// <summary>Called when the transform moved to another parent: the parent rectangle is found again when read.</summary>
	public virtual void ParentHasChanged()
	{
		ResetAnchors();
	}

	public abstract void SetRect(float x, float y, float width, float height);

	protected virtual void Start()
	{
		UpdateAnchors();
	}

	/// <summary>Anchored rectangles follow their targets every frame.</summary>
	protected virtual void Update()
	{
		UpdateAnchors();
	}
}
