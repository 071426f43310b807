// Stand-in for NGUI's UIToggle, UIProgressBar, UISlider and UIInput (the NGUI UI library). Each holds its value; the
// input also runs its onChange list when its value changes and shows its value (or its default text) on its label.
// No keyboard is read: text arrives by setting value.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer
{
	[HideInInspector, SerializeField] bool mIsActive = false;

	public bool value
	{
		get { return mIsActive; }
		set { mIsActive = value; }
	}

	/// <summary>A click flips the toggle.</summary>
	void OnClick()
	{
		if (enabled) mIsActive = !mIsActive;
	}
}

public class UIProgressBar : UIWidgetContainer
{
	[HideInInspector, SerializeField] float mValue = 1f;

	/// <summary>Between 0 and 1.</summary>
	public float value
	{
		get { return mValue; }
		set { mValue = Mathf.Clamp01(value); }
	}
}

public class UISlider : UIProgressBar
{
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public bool hideInput = false;
	public Color activeTextColor = Color.white;
	public int characterLimit = 0;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[HideInInspector, SerializeField] string mValue;
	[System.NonSerialized] string mDefaultText;
	[System.NonSerialized] Color mDefaultColor = Color.white;
	[System.NonSerialized] bool mInitDone;
	[System.NonSerialized] bool mSelected;

	void Init()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (label != null)
		{
			mDefaultText = label.text;
			mDefaultColor = label.color;
		}
	}

	/// <summary>Shown on the label while the input is empty.</summary>
	public string defaultText
	{
		get
		{
			Init();
			return mDefaultText;
		}
		set
		{
			Init();
			mDefaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get
		{
			Init();
			return mValue ?? "";
		}
		set
		{
			Init();
			if (value == null) value = "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (value == (mValue ?? "")) return;
			mValue = value;
			UpdateLabel();
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Whether the input has the (virtual) keyboard focus.</summary>
	public bool isSelected
	{
		get { return mSelected; }
		set
		{
			mSelected = value;
			UpdateLabel();
		}
	}

	/// <summary>Shows the value in activeTextColor, or the default text in the label's own colour when empty.</summary>
	public void UpdateLabel()
	{
		Init();
		if (label == null) return;
		bool empty = string.IsNullOrEmpty(mValue);
		label.text = empty ? (mSelected ? "" : mDefaultText) : mValue;
		label.color = empty ? mDefaultColor : activeTextColor;
	}
}
