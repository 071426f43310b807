// Stand-in for NGUI's UIRect (the NGUI UI library): the base of widgets and panels, a rectangle with an alpha and
// four anchors. An anchored side sits `relative` of the way across its target's rectangle (at the target's position
// when the target has no rectangle), moved by `absolute` units. Anchors are applied by UpdateAnchors, on the first
// frame and on every frame after.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint { relative = 1f };
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint { relative = 1f };

	public Transform cachedTransform
	{
		get { return transform; }
	}

	public abstract float alpha { get; set; }

	/// <summary>The alpha times the alphas of the rectangles above this one.</summary>
	public float finalAlpha
	{
		get
		{
			var above = transform.parent != null ? NGUITools.FindInParents<UIRect>(transform.parent) : null;
			return above != null ? above.finalAlpha * alpha : alpha;
		}
	}

	/// <summary>Bottom left, top left, top right and bottom right, in the rectangle's own space.</summary>
	public abstract Vector3[] localCorners { get; }

	public Vector3[] worldCorners
	{
		get
		{
			var corners = localCorners;
			for (int i = 0; i < 4; ++i) corners[i] = transform.TransformPoint(corners[i]);
			return corners;
		}
	}

	/// <summary>finalAlpha is worked out when read, so there is nothing to refresh.</summary>
	public void Invalidate(bool includeChildren)
	{
	}

	/// <summary>Anchors every side to the same side of the target.</summary>
	public void SetAnchor(Transform t)
	{
		SetAnchor(t != null ? t.gameObject : null, 0, 0, 0, 0);
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		var t = go != null ? go.transform : null;
		Set(leftAnchor, t, 0f, left);
		Set(bottomAnchor, t, 0f, bottom);
		Set(rightAnchor, t, 1f, right);
		Set(topAnchor, t, 1f, top);
		UpdateAnchors();
	}

	static void Set(AnchorPoint anchor, Transform target, float relative, int absolute)
	{
		anchor.target = target;
		anchor.relative = relative;
		anchor.absolute = absolute;
	}

	/// <summary>Targets are looked up when the anchors are applied, so there is nothing to look up again.</summary>
	public void ResetAnchors()
	{
	}

	/// <summary>The parent is looked up when needed, so there is nothing to do.</summary>
	public void ParentHasChanged()
	{
	}

	public void UpdateAnchors()
	{
		if (leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null) OnAnchor();
	}

	/// <summary>Moves and sizes the rectangle to its anchors.</summary>
	protected virtual void OnAnchor()
	{
	}

	/// <summary>Where an anchored side sits, in the parent's space (x for left and right, y for bottom and top).</summary>
	protected Vector3 AnchoredSide(AnchorPoint anchor)
	{
		Vector3 p;
		var rect = anchor.target.GetComponent<UIRect>();
		if (rect != null)
		{
			var corners = rect.worldCorners;
			p = Vector3.Lerp(corners[0], corners[2], anchor.relative);
		}
		else p = anchor.target.position;
		if (transform.parent != null) p = transform.parent.InverseTransformPoint(p);
		return p + new Vector3(anchor.absolute, anchor.absolute, 0f);
	}

	void Start()
	{
		UpdateAnchors();
	}

	void Update()
	{
		UpdateAnchors();
	}
}
