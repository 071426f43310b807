// Stand-in for NGUI's UILabel and NGUIText (the NGUI UI library). A label holds its text, font size and overflow
// method. No font is loaded, so text is measured with fixed metrics: each character advances half the font size
// (plus the spacing) and each line is one font size high (plus the spacing). Lines break only at '\n'.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[HideInInspector, Multiline(6), SerializeField] string mText = "";
	[HideInInspector, SerializeField] int mFontSize = 16;
	[HideInInspector, SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[HideInInspector, SerializeField] int mSpacingX = 0;
	[HideInInspector, SerializeField] int mSpacingY = 0;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText == value) return;
			mText = value;
			ProcessText();
		}
	}

	/// <summary>The text as printed: here, as given.</summary>
	public string processedText
	{
		get { return mText; }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set
		{
			mOverflow = value;
			ProcessText();
		}
	}

	/// <summary>Labels that resize to their text take the printed size.</summary>
	void ProcessText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		UpdateNGUIText();
		var size = NGUIText.CalculatePrintedSize(mText);
		if (mOverflow == Overflow.ResizeFreely) SetDimensions(Mathf.Max(minWidth, Mathf.CeilToInt(size.x)), Mathf.Max(minHeight, Mathf.CeilToInt(size.y)));
		else height = Mathf.Max(minHeight, Mathf.CeilToInt(size.y));
	}

	/// <summary>Loads this label's settings into NGUIText, which the measuring and printing calls read.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.spacingX = mSpacingX;
		NGUIText.spacingY = mSpacingY;
	}
}

public static class NGUIText
{
	public static int fontSize = 16;
	public static float spacingX = 0f;
	public static float spacingY = 0f;

	static float advance
	{
		get { return fontSize * 0.5f + spacingX; }
	}

	static float lineHeight
	{
		get { return fontSize + spacingY; }
	}

	/// <summary>The width of the longest line and the height of all lines.</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		int longest = 0;
		var lines = text.Split('\n');
		foreach (var line in lines) longest = Mathf.Max(longest, line.Length);
		return new Vector2(longest * advance, lines.Length * lineHeight - spacingY);
	}

	/// <summary>Adds each printed character's bottom-left and top-right corners to verts and its index to indices.</summary>
	public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
	{
		if (string.IsNullOrEmpty(text)) return;
		float x = 0f;
		float y = 0f;
		for (int i = 0; i < text.Length; ++i)
		{
			if (text[i] == '\n')
			{
				x = 0f;
				y += lineHeight;
				continue;
			}
			verts.Add(new Vector3(x, -y - fontSize));
			verts.Add(new Vector3(x + fontSize * 0.5f, -y));
			indices.Add(i);
			x += advance;
		}
	}

	/// <summary>Adds each character's position: the middle of its left edge and of its right edge.</summary>
	public static void PrintApproximateCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
	{
		if (string.IsNullOrEmpty(text)) return;
		float x = 0f;
		float y = 0f;
		for (int i = 0; i < text.Length; ++i)
		{
			if (text[i] == '\n')
			{
				x = 0f;
				y += lineHeight;
				continue;
			}
			verts.Add(new Vector3(x, -y - fontSize * 0.5f));
			verts.Add(new Vector3(x + advance, -y - fontSize * 0.5f));
			indices.Add(i);
			x += advance;
		}
	}
}
