// Stand-in for NGUI's UIWidget and UIWidgetContainer (the NGUI UI library). A widget is a rectangle of a given size
// placed around its transform's position by its pivot; it holds its size, depth, colour, material and texture and
// works out its corners from them. Nothing is drawn.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, Center }

	public enum AspectRatioSource { Free, BasedOnHeight }

	[HideInInspector, SerializeField] Color mColor = Color.white;
	[HideInInspector, SerializeField] Pivot mPivot = Pivot.Center;
	[HideInInspector, SerializeField] protected int mWidth = 100;
	[HideInInspector, SerializeField] protected int mHeight = 100;
	[HideInInspector, SerializeField] int mDepth = 0;
	/// <summary>The part of the rectangle that is drawn (left, bottom, right, top), from 0 to 1.</summary>
	[HideInInspector, SerializeField] protected Vector4 mDrawRegion = new Vector4(0f, 0f, 1f, 1f);
	[HideInInspector, SerializeField] Material mMaterial;
	[HideInInspector, SerializeField] Texture mMainTexture;

	/// <summary>When set, a BoxCollider on the object is resized with the widget.</summary>
	public bool autoResizeBoxCollider = false;
	/// <summary>Free: aspectRatio (width / height) follows the size; BasedOnHeight: the width follows the height.</summary>
	public AspectRatioSource keepAspectRatio = AspectRatioSource.Free;
	public float aspectRatio = 1f;

	/// <summary>Widgets are not batched into draw calls here, so this stays null.</summary>
	[System.NonSerialized] public UIDrawCall drawCall;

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
		set { SetDimensions(Mathf.Max(value, minWidth), mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, Mathf.Max(value, minHeight)); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>Where the transform's position sits in the rectangle: (0, 0) bottom left to (1, 1) top right.</summary>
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
		get { return NGUITools.FindInParents<UIPanel>(transform); }
	}

	public bool isVisible
	{
		get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0f; }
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
			return (c[0] + c[2]) * 0.5f;
		}
	}

	public override Vector3[] localCorners
	{
		get
		{
			var offset = pivotOffset;
			float left = -offset.x * mWidth;
			float bottom = -offset.y * mHeight;
			float right = left + mWidth;
			float top = bottom + mHeight;
			return new[] { new Vector3(left, bottom), new Vector3(left, top), new Vector3(right, top), new Vector3(right, bottom) };
		}
	}

	/// <summary>The drawn part of the rectangle (left, bottom, right, top) in the widget's own space.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			var c = localCorners;
			return new Vector4(
				Mathf.Lerp(c[0].x, c[2].x, mDrawRegion.x),
				Mathf.Lerp(c[0].y, c[2].y, mDrawRegion.y),
				Mathf.Lerp(c[0].x, c[2].x, mDrawRegion.z),
				Mathf.Lerp(c[0].y, c[2].y, mDrawRegion.w));
		}
	}

	/// <summary>Sets the size; based on height, the width then follows the height, else the ratio follows the size.</summary>
	public void SetDimensions(int w, int h)
	{
		mWidth = w;
		mHeight = h;
		if (keepAspectRatio == AspectRatioSource.Free) aspectRatio = mWidth / (float)mHeight;
		else RecalculateDimensionsForAspectRatio();
		if (autoResizeBoxCollider) ResizeCollider();
	}

	/// <summary>Applies aspectRatio: the width follows the height when based on height, else the height follows the width.</summary>
	public void RecalculateDimensionsForAspectRatio()
	{
		if (aspectRatio == 0f) return;
		if (keepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * aspectRatio);
		else mHeight = Mathf.RoundToInt(mWidth / aspectRatio);
	}

	void ResizeCollider()
	{
		var box = GetComponent<BoxCollider>();
		if (box == null) return;
		box.center = localCenter;
		box.size = new Vector3(mWidth, mHeight, box.size.z);
	}

	public Bounds CalculateBounds()
	{
		return CalculateBounds(null);
	}

	/// <summary>The box around the widget's corners in relativeParent's space (its own space when null).</summary>
	public Bounds CalculateBounds(Transform relativeParent)
	{
		var corners = localCorners;
		if (relativeParent != null)
		{
			for (int i = 0; i < 4; ++i) corners[i] = relativeParent.InverseTransformPoint(transform.TransformPoint(corners[i]));
		}
		var b = new Bounds(corners[0], Vector3.zero);
		for (int i = 1; i < 4; ++i) b.Encapsulate(corners[i]);
		return b;
	}

	/// <summary>Puts the widget on whole units; widgets showing a picture also take its size.</summary>
	public virtual void MakePixelPerfect()
	{
		var pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
	}

	/// <summary>Places the widget so that its rectangle has its bottom left corner at (x, y) in the parent's space and the given size.</summary>
	public void SetRect(float x, float y, float width, float height)
	{
		var offset = pivotOffset;
		transform.localPosition = new Vector3(x + offset.x * width, y + offset.y * height, transform.localPosition.z);
		SetDimensions(Mathf.Max(Mathf.RoundToInt(width), minWidth), Mathf.Max(Mathf.RoundToInt(height), minHeight));
	}

	/// <summary>Each anchored side moves to its anchor; the other sides stay where they are.</summary>
	protected override void OnAnchor()
	{
		var pos = transform.localPosition;
		var c = localCorners;
		float left = leftAnchor.target != null ? AnchoredSide(leftAnchor).x : pos.x + c[0].x;
		float right = rightAnchor.target != null ? AnchoredSide(rightAnchor).x : pos.x + c[2].x;
		float bottom = bottomAnchor.target != null ? AnchoredSide(bottomAnchor).y : pos.y + c[0].y;
		float top = topAnchor.target != null ? AnchoredSide(topAnchor).y : pos.y + c[2].y;
		SetRect(left, bottom, right - left, top - bottom);
	}
}

/// <summary>The base of NGUI's controls that are not widgets themselves (buttons, grids, tables, toggles).</summary>
public abstract class UIWidgetContainer : MonoBehaviour
{
}
