// Stand-in for NGUI's UIBasicSprite, UISprite, UI2DSprite, UITexture, UIAtlas and UIFont (the NGUI UI library).
// Sprites and textures hold what they show (sprite name and atlas, Sprite, texture), how (type, fill, flip) and a
// border; nothing is drawn. MakePixelPerfect sizes a widget to its picture.
using UnityEngine;

public abstract class UIBasicSprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	public enum Flip { Nothing, Horizontally, Vertically, Both }

	[HideInInspector, SerializeField] protected Type mType = Type.Simple;
	[HideInInspector, SerializeField] protected Flip mFlip = Flip.Nothing;
	[HideInInspector, SerializeField] float mFillAmount = 1f;

	public Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	public Flip flip
	{
		get { return mFlip; }
		set { mFlip = value; }
	}

	/// <summary>How much of a filled sprite shows, from 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	/// <summary>UI units per picture pixel.</summary>
	public float pixelSize
	{
		get { return 1f; }
	}

	public bool hasBorder
	{
		get { return border != Vector4.zero; }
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

	/// <summary>Also takes the size of the sprite's rectangle.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mSprite == null) return;
		SetDimensions(Mathf.RoundToInt(mSprite.rect.width * pixelSize), Mathf.RoundToInt(mSprite.rect.height * pixelSize));
	}
}

public class UITexture : UIBasicSprite
{
	[HideInInspector, SerializeField] protected Texture mTexture;
	[HideInInspector, SerializeField] Vector4 mBorder = Vector4.zero;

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

	/// <summary>Also takes the texture's size.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture == null) return;
		SetDimensions(Mathf.RoundToInt(mTexture.width * pixelSize), Mathf.RoundToInt(mTexture.height * pixelSize));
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
