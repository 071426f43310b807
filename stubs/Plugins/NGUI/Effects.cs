// Stand-in for NGUI's EnvelopContent, AnimatedAlpha, AnimatedColor and TypewriterEffect (the NGUI UI library).
using UnityEngine;

/// <summary>Sizes its widget to cover the enabled widgets under targetRoot, on its first frame and on Execute.</summary>
[RequireComponent(typeof(UIWidget))]
public class EnvelopContent : MonoBehaviour
{
	public Transform targetRoot;

	void Start()
	{
		Execute();
	}

	public void Execute()
	{
		var w = GetComponent<UIWidget>();
		if (targetRoot == null || targetRoot == transform || w == null) return;
		var b = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, targetRoot, false);
		w.SetRect(b.min.x, b.min.y, b.size.x, b.size.y);
	}
}

/// <summary>Applies its alpha, which animations set, to the widget or panel on its object every frame.</summary>
public class AnimatedAlpha : MonoBehaviour
{
	[Range(0f, 1f)] public float alpha = 1f;

	[System.NonSerialized] UIWidget mWidget;
	[System.NonSerialized] UIPanel mPanel;

	void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		mPanel = GetComponent<UIPanel>();
		LateUpdate();
	}

	void LateUpdate()
	{
		if (mWidget != null) mWidget.alpha = alpha;
		if (mPanel != null) mPanel.alpha = alpha;
	}
}

/// <summary>Applies its colour, which animations set, to the widget on its object every frame.</summary>
public class AnimatedColor : MonoBehaviour
{
	public Color color = Color.white;

	[System.NonSerialized] UIWidget mWidget;

	void OnEnable()
	{
		mWidget = GetComponent<UIWidget>();
		LateUpdate();
	}

	void LateUpdate()
	{
		if (mWidget != null) mWidget.color = color;
	}
}

/// <summary>Types a label's text out letter by letter; the game only keeps a reference to one.</summary>
public class TypewriterEffect : MonoBehaviour
{
}
