// Stand-in for TextMeshPro's TMP_Text, TextMeshPro and TMP_FontAsset (the TextMeshPro text library; the repo holds
// its enums and interfaces). A text component holds its text and (as a uGUI graphic) its colour; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : MaskableGraphic
	{
		[SerializeField] protected string m_text = "";

		public string text
		{
			get { return m_text; }
			set { m_text = value ?? ""; }
		}
	}

	public class TextMeshPro : TMP_Text
	{
	}

	/// <summary>A font; none is loaded here.</summary>
	public class TMP_FontAsset : ScriptableObject
	{
	}
}
