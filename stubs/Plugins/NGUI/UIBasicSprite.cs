// Stand-in for NGUI's UIBasicSprite, UISprite, UI2DSprite, UITexture, UIAtlas and UIFont (the NGUI UI library).
// Sprites and textures hold what they show (sprite name and atlas, Sprite, texture), their fill and flip; nothing
// is drawn. An atlas here has no sprites, so no sprite brings a border or a size of its own.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[HideInInspector, SerializeField] protected Type mType = Type.Simple;
	[Range(0f, 1f), HideInInspector, SerializeField] protected float mFillAmount = 1f;
	[HideInInspector, SerializeField] protected Flip mFlip = Flip.Nothing;

	public virtual Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	public Flip flip
	{
		get { return mFlip; }
		set { mFlip = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public virtual float pixelSize
	{
		get { return 1f; }
	}

	public bool hasBorder
	{
		get
		{
			var br = border;
			return br.x != 0f || br.y != 0f || br.z != 0f || br.w != 0f;
		}
	}

	/// <summary>Sliced and advanced sprites are at least as wide as their left and right borders (rounded up to even).</summary>
	public override int minWidth
	{
		get
		{
			if (type == Type.Sliced || type == Type.Advanced)
			{
				var b = border * pixelSize;
				int min = Mathf.RoundToInt(b.x + b.z);
				return Mathf.Max(base.minWidth, (min & 1) == 1 ? min + 1 : min);
			}
			return base.minWidth;
		}
	}

	public override int minHeight
	{
		get
		{
			if (type == Type.Sliced || type == Type.Advanced)
			{
				var b = border * pixelSize;
				int min = Mathf.RoundToInt(b.y + b.w);
				return Mathf.Max(base.minHeight, (min & 1) == 1 ? min + 1 : min);
			}
			return base.minHeight;
		}
	}
}

public class UISprite : UIBasicSprite
{
	[HideInInspector, SerializeField] UIAtlas mAtlas;
	[HideInInspector, SerializeField] string mSpriteName;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value; }
	}
}

public class UI2DSprite : UIBasicSprite
{
	[HideInInspector, SerializeField] Sprite mSprite;

	public Sprite sprite2D
	{
		get { return mSprite; }
		set { mSprite = value; }
	}

	public override Texture mainTexture
	{
		get { return mSprite != null ? mSprite.texture : base.mainTexture; }
		set { base.mainTexture = value; }
	}

	/// <summary>Sizes the widget to its sprite's rectangle (even sizes), for the simple and filled types.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mSprite == null || (mType != Type.Simple && mType != Type.Filled && hasBorder)) return;
		var rect = mSprite.rect;
		int x = Mathf.RoundToInt(pixelSize * rect.width);
		int y = Mathf.RoundToInt(pixelSize * rect.height);
		if ((x & 1) == 1) ++x;
		if ((y & 1) == 1) ++y;
		width = x;
		height = y;
	}
}

public class UITexture : UIBasicSprite
{
	[HideInInspector, SerializeField] protected Texture mTexture;
	[HideInInspector, SerializeField] protected Vector4 mBorder = Vector4.zero;

	public override Texture mainTexture
	{
		get { return mTexture; }
		set { mTexture = value; }
	}

	public override Vector4 border
	{
		get { return mBorder; }
		set { mBorder = value; }
	}

	/// <summary>Sizes the widget to its texture (even sizes), for the simple and filled types or when it has no border.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mType == Type.Tiled) return;
		var tex = mainTexture;
		if (tex == null) return;
		if (mType == Type.Simple || mType == Type.Filled || !hasBorder)
		{
			int w = Mathf.RoundToInt(pixelSize * tex.width);
			int h = Mathf.RoundToInt(pixelSize * tex.height);
			if ((w & 1) == 1) ++w;
			if ((h & 1) == 1) ++h;
			width = w;
			height = h;
		}
	}
}

/// <summary>A sprite atlas; this one holds no sprites.</summary>
public class UIAtlas : MonoBehaviour
{
}

/// <summary>A bitmap font; labels here measure text without one.</summary>
public class UIFont : MonoBehaviour
{
}
