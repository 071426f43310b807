// Stand-in for NGUI's UIPanel, UIDrawCall and UIRoot (the NGUI UI library). A panel holds its depth, alpha and, when
// it clips, its clip rectangle (centre and size) and the offset its content is scrolled by; a panel that does not clip
// covers the screen. A root holds the UI's height in UI units. Nothing is batched or drawn.
using UnityEngine;

public class UIPanel : UIRect
{
	[HideInInspector, SerializeField] float mAlpha = 1f;
	[HideInInspector, SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
	[HideInInspector, SerializeField] Vector4 mClipRange = Vector4.zero;
	[HideInInspector, SerializeField] Vector2 mClipSoftness = Vector2.zero;
	[HideInInspector, SerializeField] Vector2 mClipOffset = Vector2.zero;
	[HideInInspector, SerializeField] int mDepth = 0;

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
		get { return mClipping != UIDrawCall.Clipping.None; }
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

	/// <summary>The visible rectangle's centre and size: the clip rectangle moved by the offset, or the screen.</summary>
	public Vector4 finalClipRegion
	{
		get
		{
			var size = GetViewSize();
			if (!hasClipping) return new Vector4(0f, 0f, size.x, size.y);
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, size.x, size.y);
		}
	}

	/// <summary>The width of the clip rectangle's faded edges.</summary>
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

	/// <summary>The clip rectangle's size, or the screen's in UI units when the panel does not clip.</summary>
	public Vector2 GetViewSize()
	{
		if (hasClipping) return new Vector2(mClipRange.z, mClipRange.w);
		var root = NGUITools.FindInParents<UIRoot>(transform);
		return root != null ? NGUITools.screenSize * root.pixelSizeAdjustment : NGUITools.screenSize;
	}

	public override Vector3[] localCorners
	{
		get
		{
			var r = finalClipRegion;
			float left = r.x - r.z * 0.5f;
			float bottom = r.y - r.w * 0.5f;
			float right = r.x + r.z * 0.5f;
			float top = r.y + r.w * 0.5f;
			return new[] { new Vector3(left, bottom), new Vector3(left, top), new Vector3(right, top), new Vector3(right, bottom) };
		}
	}

	/// <summary>Nothing is batched here, so there is nothing to rebuild.</summary>
	public void Refresh()
	{
	}

	/// <summary>Nothing is batched here: the widget's panel is the one above it.</summary>
	public void AddWidget(UIWidget w)
	{
	}

	/// <summary>The panel the transform sits under; when there is none and createIfMissing is set, one is added to the top object.</summary>
	public static UIPanel Find(Transform trans, bool createIfMissing, int layer)
	{
		var panel = NGUITools.FindInParents<UIPanel>(trans);
		if (panel == null && createIfMissing && trans != null)
		{
			panel = trans.root.gameObject.AddComponent<UIPanel>();
			if (layer >= 0) trans.root.gameObject.layer = layer;
		}
		return panel;
	}

	/// <summary>Sets the clip rectangle: centre (x, y) and size.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		mClipRange = new Vector4(x, y, width, height);
	}

	/// <summary>A clipping panel's anchored sides move to their anchors; the others stay where they are.</summary>
	protected override void OnAnchor()
	{
		if (!hasClipping) return;
		var pos = transform.localPosition;
		var c = localCorners;
		float left = leftAnchor.target != null ? AnchoredSide(leftAnchor).x - pos.x : c[0].x;
		float right = rightAnchor.target != null ? AnchoredSide(rightAnchor).x - pos.x : c[2].x;
		float bottom = bottomAnchor.target != null ? AnchoredSide(bottomAnchor).y - pos.y : c[0].y;
		float top = topAnchor.target != null ? AnchoredSide(topAnchor).y - pos.y : c[2].y;
		SetRect((left + right) * 0.5f - mClipOffset.x, (bottom + top) * 0.5f - mClipOffset.y, right - left, top - bottom);
	}
}

/// <summary>A batch of widgets drawn together; here nothing is drawn, so it only names the clipping kinds.</summary>
public class UIDrawCall : MonoBehaviour
{
	public enum Clipping { None, SoftClip }

	public int renderQueue { get; set; }
}

public class UIRoot : MonoBehaviour
{
	/// <summary>The UI's height in UI units, whatever the screen's height in pixels.</summary>
	public int manualHeight = 720;

	/// <summary>UI units per screen pixel.</summary>
	public float pixelSizeAdjustment
	{
		get { return (float)manualHeight / Mathf.Max(1, Screen.height); }
	}
}
