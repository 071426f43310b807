// Stand-in for NGUI's UIWidget and UIWidgetContainer (the NGUI UI library). A widget is a rectangle with a pivot,
// size, depth and colour; it holds these values and works out its corners and bounds from them. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[HideInInspector, SerializeField] protected Color mColor = Color.white;
	[HideInInspector, SerializeField] protected Pivot mPivot = Pivot.Center;
	[HideInInspector, SerializeField] protected int mWidth = 100;
	[HideInInspector, SerializeField] protected int mHeight = 100;
	[HideInInspector, SerializeField] protected int mDepth = 0;
	[HideInInspector, SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
	[HideInInspector, SerializeField] Material mMaterial;
	[HideInInspector, SerializeField] Texture mMainTexture;

	public bool autoResizeBoxCollider = false;
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	/// <summary>Widgets are not batched into draw calls here.</summary>
	[System.NonSerialized] public UIDrawCall drawCall;

	[System.NonSerialized] UIPanel mPanel;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			if (value < minWidth) value = minWidth;
			if (mWidth != value && keepAspectRatio != AspectRatioSource.BasedOnHeight) SetDimensions(value, mHeight);
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			if (value < minHeight) value = minHeight;
			if (mHeight != value && keepAspectRatio != AspectRatioSource.BasedOnWidth) SetDimensions(mWidth, value);
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			// The corners stay where they are: the transform moves to the new pivot point.
			var before = worldCorners[0];
			mPivot = value;
			var after = worldCorners[0];
			var t = cachedTransform;
			var pos = t.position;
			pos.x += before.x - after.x;
			pos.y += before.y - after.y;
			t.position = pos;
		}
	}

	public Vector2 pivotOffset
	{
		get { return NGUIMath.GetPivotOffset(mPivot); }
	}

	public virtual int minWidth
	{
		get { return 2; }
	}

	public virtual int minHeight
	{
		get { return 2; }
	}

	public virtual Vector4 border
	{
		get { return Vector4.zero; }
		set { }
	}

	public virtual Material material
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	public virtual Texture mainTexture
	{
		get { return mMainTexture; }
		set { mMainTexture = value; }
	}

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = UIPanel.Find(cachedTransform);
			return mPanel;
		}
	}

	public bool isVisible
	{
		get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; }
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public Vector3 localCenter
	{
		get
		{
			var c = localCorners;
			return Vector3.Lerp(c[0], c[2], 0.5f);
		}
	}

	/// <summary>Bottom left, top left, top right and bottom right, in the widget's own space.</summary>
	public override Vector3[] localCorners
	{
		get
		{
			var offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	/// <summary>The drawn rectangle (left, bottom, right, top) in the widget's own space.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			var offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			float x1 = x0 + mWidth;
			float y1 = y0 + mHeight;
			return new Vector4(
				mDrawRegion.x == 0f ? x0 : Mathf.Lerp(x0, x1, mDrawRegion.x),
				mDrawRegion.y == 0f ? y0 : Mathf.Lerp(y0, y1, mDrawRegion.y),
				mDrawRegion.z == 1f ? x1 : Mathf.Lerp(x0, x1, mDrawRegion.z),
				mDrawRegion.w == 1f ? y1 : Mathf.Lerp(y0, y1, mDrawRegion.w));
		}
	}

	public void SetDimensions(int w, int h)
	{
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.BasedOnWidth) mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		else if (keepAspectRatio == AspectRatioSource.Free) aspectRatio = mWidth / (float)mHeight;
		if (autoResizeBoxCollider) ResizeCollider();
	}

	/// <summary>Applies aspectRatio to the size, keeping the side that keepAspectRatio names (the width when free).</summary>
	public void RecalculateDimensionsForAspectRatio()
	{
		if (aspectRatio == 0f) return;
		if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		else mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
		if (autoResizeBoxCollider) ResizeCollider();
	}

	void ResizeCollider()
	{
		var box = GetComponent<BoxCollider>();
		if (box == null) return;
		var c = localCorners;
		box.center = Vector3.Lerp(c[0], c[2], 0.5f);
		box.size = new Vector3(mWidth, mHeight, box.size.z);
	}

	public Bounds CalculateBounds()
	{
		return CalculateBounds(null);
	}

	/// <summary>The widget's box in relativeParent's space (its own space when null).</summary>
	public Bounds CalculateBounds(Transform relativeParent)
	{
		var corners = relativeParent == null ? localCorners : worldCorners;
		if (relativeParent != null)
		{
			for (int i = 0; i < 4; ++i) corners[i] = relativeParent.InverseTransformPoint(corners[i]);
		}
		var b = new Bounds(corners[0], Vector3.zero);
		for (int i = 1; i < 4; ++i) b.Encapsulate(corners[i]);
		return b;
	}

	/// <summary>Rounds the position to whole units and the scale to whole numbers.</summary>
	public virtual void MakePixelPerfect()
	{
		var t = cachedTransform;
		var pos = t.localPosition;
		t.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
		var ls = t.localScale;
		t.localScale = new Vector3(Mathf.Round(ls.x), Mathf.Round(ls.y), 1f);
	}

	/// <summary>Places the widget so that its rectangle is (x, y, width, height) in its parent's space.</summary>
	public override void SetRect(float x, float y, float width, float height)
	{
		var po = pivotOffset;
		float fx = Mathf.Lerp(x, x + width, po.x);
		float fy = Mathf.Lerp(y, y + height, po.y);
		int finalWidth = Mathf.FloorToInt(width + 0.5f);
		int finalHeight = Mathf.FloorToInt(height + 0.5f);
		if (po.x == 0.5f) finalWidth = (finalWidth >> 1) << 1;
		if (po.y == 0.5f) finalHeight = (finalHeight >> 1) << 1;
		var t = cachedTransform;
		var pos = t.localPosition;
		pos.x = Mathf.Floor(fx + 0.5f);
		pos.y = Mathf.Floor(fy + 0.5f);
		if (finalWidth < minWidth) finalWidth = minWidth;
		if (finalHeight < minHeight) finalHeight = minHeight;
		t.localPosition = pos;
		this.width = finalWidth;
		this.height = finalHeight;
	}

	protected override void OnAnchor()
	{
		float lt, bt, rt, tt;
		var trans = cachedTransform;
		var parent = trans.parent;
		var pos = trans.localPosition;
		var pvt = pivotOffset;

		if (leftAnchor.target)
		{
			var sides = leftAnchor.GetSides(parent);
			lt = (sides != null ? Mathf.Lerp(sides[0].x, sides[2].x, leftAnchor.relative) : GetLocalPos(leftAnchor, parent).x) + leftAnchor.absolute;
		}
		else lt = pos.x - pvt.x * mWidth;

		if (rightAnchor.target)
		{
			var sides = rightAnchor.GetSides(parent);
			rt = (sides != null ? Mathf.Lerp(sides[0].x, sides[2].x, rightAnchor.relative) : GetLocalPos(rightAnchor, parent).x) + rightAnchor.absolute;
		}
		else rt = pos.x - pvt.x * mWidth + mWidth;

		if (bottomAnchor.target)
		{
			var sides = bottomAnchor.GetSides(parent);
			bt = (sides != null ? Mathf.Lerp(sides[3].y, sides[1].y, bottomAnchor.relative) : GetLocalPos(bottomAnchor, parent).y) + bottomAnchor.absolute;
		}
		else bt = pos.y - pvt.y * mHeight;

		if (topAnchor.target)
		{
			var sides = topAnchor.GetSides(parent);
			tt = (sides != null ? Mathf.Lerp(sides[3].y, sides[1].y, topAnchor.relative) : GetLocalPos(topAnchor, parent).y) + topAnchor.absolute;
		}
		else tt = pos.y - pvt.y * mHeight + mHeight;

		var newPos = new Vector3(Mathf.Round(Mathf.Lerp(lt, rt, pvt.x)), Mathf.Round(Mathf.Lerp(bt, tt, pvt.y)), pos.z);
		int w = Mathf.FloorToInt(rt - lt + 0.5f);
		int h = Mathf.FloorToInt(tt - bt + 0.5f);

		if (keepAspectRatio != AspectRatioSource.Free && aspectRatio != 0f)
		{
			if (keepAspectRatio == AspectRatioSource.BasedOnHeight) w = Mathf.RoundToInt(h * aspectRatio);
			else h = Mathf.RoundToInt(w / aspectRatio);
		}
		if (w < minWidth) w = minWidth;
		if (h < minHeight) h = minHeight;

		if ((pos - newPos).sqrMagnitude > 0.001f) trans.localPosition = newPos;
		if (mWidth != w || mHeight != h)
		{
			mWidth = w;
			mHeight = h;
			if (autoResizeBoxCollider) ResizeCollider();
		}
	}
}

/// <summary>The base of NGUI's controls that are not widgets themselves (buttons, grids, tables, toggles).</summary>
public abstract class UIWidgetContainer : MonoBehaviour
{
}
