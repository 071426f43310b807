// Stand-in for NGUI's UIPanel, UIDrawCall and UIRoot (the NGUI UI library). A panel holds its depth, alpha and
// clipping region (with the scroll offset); a root holds the UI's virtual screen height and scales itself to it.
// Nothing is batched or drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
	[HideInInspector, SerializeField] float mAlpha = 1f;
	[HideInInspector, SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[HideInInspector, SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[HideInInspector, SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[HideInInspector, SerializeField] Vector2 mClipOffset = Vector2.zero;
	[HideInInspector, SerializeField] int mDepth = 0;

	/// <summary>The widgets added to the panel by AddWidget.</summary>
	[System.NonSerialized] readonly List<UIWidget> widgets = new List<UIWidget>();

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public UIDrawCall.Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public bool hasClipping
	{
		get { return mClipping == UIDrawCall.Clipping.SoftClip || mClipping == UIDrawCall.Clipping.TextureMask; }
	}

	/// <summary>How far the clipped content is scrolled.</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>The clip rectangle's centre (x, y) and size (z, w), before the offset.</summary>
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	/// <summary>The visible rectangle (centre and size) with the offset; the screen when not clipping.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			var size = GetViewSize();
			if (mClipping != UIDrawCall.Clipping.None) return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
			return new Vector4(0f, 0f, size.x, size.y);
		}
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	public float width
	{
		get { return GetViewSize().x; }
	}

	public float height
	{
		get { return GetViewSize().y; }
	}

	/// <summary>The clip rectangle's size, or the screen's in UI units when not clipping.</summary>
	public Vector2 GetViewSize()
	{
		if (mClipping != UIDrawCall.Clipping.None) return new Vector2(mClipRange.z, mClipRange.w);
		var size = NGUITools.screenSize;
		var rt = root;
		if (rt != null) size *= rt.GetPixelSizeAdjustment(Mathf.RoundToInt(size.y));
		return size;
	}

	public override Vector3[] localCorners
	{
		get
		{
			var cr = finalClipRegion;
			float x0 = cr.x - 0.5f * cr.z;
			float y0 = cr.y - 0.5f * cr.w;
			float x1 = x0 + cr.z;
			float y1 = y0 + cr.w;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	/// <summary>Nothing is batched here, so there is nothing to rebuild.</summary>
	public void Refresh()
	{
	}

	public void AddWidget(UIWidget w)
	{
		if (w != null && !widgets.Contains(w)) widgets.Add(w);
	}

	public static UIPanel Find(Transform trans)
	{
		return Find(trans, false, -1);
	}

	/// <summary>The panel the transform sits under; when there is none and createIfMissing is set, one is added to its top.</summary>
	public static UIPanel Find(Transform trans, bool createIfMissing, int layer)
	{
		var panel = NGUITools.FindInParents<UIPanel>(trans);
		if (panel == null && createIfMissing && trans != null)
		{
			var top = trans.root;
			panel = top.gameObject.AddComponent<UIPanel>();
			if (layer >= 0) top.gameObject.layer = layer;
		}
		return panel;
	}

	/// <summary>Sets the clip rectangle: centre (x, y) and size, rounded down to even sizes of at least 2.</summary>
	public override void SetRect(float x, float y, float width, float height)
	{
		int w = Mathf.Max(2, (Mathf.FloorToInt(width + 0.5f) >> 1) << 1);
		int h = Mathf.Max(2, (Mathf.FloorToInt(height + 0.5f) >> 1) << 1);
		mClipRange = new Vector4(Mathf.Floor(x + 0.5f), Mathf.Floor(y + 0.5f), w, h);
	}

	/// <summary>A clipping panel's rectangle follows its anchors; a panel without clipping covers the screen.</summary>
	protected override void OnAnchor()
	{
		if (mClipping == UIDrawCall.Clipping.None) return;
		var trans = cachedTransform;
		var parent = trans.parent;
		var size = GetViewSize();
		Vector2 offset = trans.localPosition;
		float lt = Side(leftAnchor, parent, true, mClipRange.x - 0.5f * size.x + offset.x + mClipOffset.x);
		float rt = Side(rightAnchor, parent, true, mClipRange.x + 0.5f * size.x + offset.x + mClipOffset.x);
		float bt = Side(bottomAnchor, parent, false, mClipRange.y - 0.5f * size.y + offset.y + mClipOffset.y);
		float tt = Side(topAnchor, parent, false, mClipRange.y + 0.5f * size.y + offset.y + mClipOffset.y);
		lt -= offset.x + mClipOffset.x;
		rt -= offset.x + mClipOffset.x;
		bt -= offset.y + mClipOffset.y;
		tt -= offset.y + mClipOffset.y;
		float minSize = Mathf.Max(2f, mClipSoftness.x);
		mClipRange = new Vector4(Mathf.Lerp(lt, rt, 0.5f), Mathf.Lerp(bt, tt, 0.5f), Mathf.Max(minSize, rt - lt), Mathf.Max(minSize, tt - bt));
	}

	float Side(AnchorPoint anchor, Transform parent, bool horizontal, float unanchored)
	{
		if (!anchor.target) return unanchored;
		var sides = anchor.GetSides(parent);
		if (sides == null)
		{
			var p = GetLocalPos(anchor, parent);
			return (horizontal ? p.x : p.y) + anchor.absolute;
		}
		return (horizontal ? Mathf.Lerp(sides[0].x, sides[2].x, anchor.relative) : Mathf.Lerp(sides[3].y, sides[1].y, anchor.relative)) + anchor.absolute;
	}
}

/// <summary>A batch of widgets drawn together; here nothing is drawn, so it only names the clipping kinds.</summary>
public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None = 0, TextureMask = 1, SoftClip = 3, ConstrainButDontClip = 4 }

	public int renderQueue { get; set; }
}

public class UIRoot : MonoBehaviour
{
	public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }

	public Scaling scalingStyle = Scaling.Flexible;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	/// <summary>The UI's height in virtual units.</summary>
	public int activeHeight
	{
		get
		{
			if (scalingStyle != Scaling.Flexible) return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}

	/// <summary>UI units per screen pixel.</summary>
	public float pixelSizeAdjustment
	{
		get { return GetPixelSizeAdjustment(Screen.height); }
	}

	public float GetPixelSizeAdjustment(int height)
	{
		height = Mathf.Max(2, height);
		return (float)activeHeight / height;
	}

	/// <summary>Scales the root so that activeHeight units fill the camera's two-unit-high view, as NGUI does.</summary>
	void Update()
	{
		int h = activeHeight;
		if (h > 0)
		{
			float s = 2f / h;
			transform.localScale = new Vector3(s, s, s);
		}
	}
}
