// Stand-in for NGUI's UILabel and NGUIText (the NGUI UI library). A label holds its text, font size and overflow
// method. No font is loaded, so text is measured with fixed metrics: each character is half the font size wide and
// each line one font size high. Lines break only at '\n'.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent }

	[HideInInspector, Multiline(6), SerializeField] string mText = "";
	[HideInInspector, SerializeField] int mFontSize = 16;
	[HideInInspector, SerializeField] Overflow mOverflow = Overflow.ShrinkContent;

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}

	/// <summary>The text as printed: here, as given.</summary>
	public string processedText
	{
		get { return mText; }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; }
	}

	/// <summary>Gives NGUIText this label's font size, which its measuring and printing use.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
	}
}

public static class NGUIText
{
	public static int fontSize = 16;

	/// <summary>The width of the longest line and the height of all lines.</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		if (string.IsNullOrEmpty(text)) return Vector2.zero;
		var lines = text.Split('\n');
		int longest = 0;
		foreach (var line in lines) longest = Mathf.Max(longest, line.Length);
		return new Vector2(longest * fontSize * 0.5f, lines.Length * fontSize);
	}

	/// <summary>Adds each printed character's bottom left and top right corners to verts and its index to indices.</summary>
	public static void PrintExactCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
	{
		Print(text, verts, indices, -fontSize, 0f);
	}

	/// <summary>Adds the middles of each printed character's left and right edges to verts and its index to indices.</summary>
	public static void PrintApproximateCharacterPositions(string text, BetterList<Vector3> verts, BetterList<int> indices)
	{
		Print(text, verts, indices, -fontSize * 0.5f, -fontSize * 0.5f);
	}

	/// <summary>Lays the characters out from (0, 0) going right and down; for each, adds (left, top + y0) and (right, top + y1).</summary>
	static void Print(string text, BetterList<Vector3> verts, BetterList<int> indices, float y0, float y1)
	{
		if (string.IsNullOrEmpty(text)) return;
		float width = fontSize * 0.5f;
		int column = 0;
		int line = 0;
		for (int i = 0; i < text.Length; ++i)
		{
			if (text[i] == '\n')
			{
				column = 0;
				++line;
				continue;
			}
			float left = column * width;
			float top = -line * fontSize;
			verts.Add(new Vector3(left, top + y0));
			verts.Add(new Vector3(left + width, top + y1));
			indices.Add(i);
			++column;
		}
	}
}
