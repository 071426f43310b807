// Stand-in for NGUI's EnvelopContent, AnimatedAlpha, AnimatedColor and TypewriterEffect (the NGUI UI library).
using UnityEngine;

/// <summary>Sizes its widget to wrap the widgets under targetRoot, with padding.</summary>
[RequireComponent(typeof(UIWidget))]
public class EnvelopContent : MonoBehaviour
{
	public Transform targetRoot;
	public int padLeft = 0;
	public int padRight = 0;
	public int padBottom = 0;
	public int padTop = 0;
	public bool ignoreDisabled = true;

	[System.NonSerialized] bool mStarted = false;

	void Start()
	{
		mStarted = true;
		Execute();
	}

	void OnEnable()
	{
		if (mStarted) Execute();
	}

	public void Execute()
	{
		if (targetRoot == null || targetRoot == transform) return;
		var b = NGUIMath.CalculateRelativeWidgetBounds(transform.parent, targetRoot, !ignoreDisabled);
		float x0 = b.min.x + padLeft;
		float y0 = b.min.y + padBottom;
		float x1 = b.max.x + padRight;
		float y1 = b.max.y + padTop;
		var w = GetComponent<UIWidget>();
		if (w != null) w.SetRect(x0, y0, x1 - x0, y1 - y0);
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
