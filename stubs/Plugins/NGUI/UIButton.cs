// Stand-in for NGUI's UIButtonColor and UIButton (the NGUI UI library). A button colours its target widget for its
// state (normal, pressed, disabled) and, when the target is a sprite, shows the sprite named for that state. On
// OnClick (sent through UICamera.Notify, or by Click) an enabled button runs its onClick list. A button is enabled
// while its behaviour is and, when it has a collider, while that is.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Pressed, Disabled }

	/// <summary>The object whose widget is coloured (the button's own when null).</summary>
	public GameObject tweenTarget;
	public Color hover = Color.white;
	public Color pressed = new Color(0.75f, 0.75f, 0.75f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	Color? mDefaultColor;

	protected GameObject target
	{
		get { return tweenTarget != null ? tweenTarget : gameObject; }
	}

	/// <summary>The colour of the normal state: the target widget's own colour until set.</summary>
	public Color defaultColor
	{
		get
		{
			if (mDefaultColor == null)
			{
				var w = target.GetComponent<UIWidget>();
				mDefaultColor = w != null ? w.color : Color.white;
			}
			return mDefaultColor.Value;
		}
		set
		{
			mDefaultColor = value;
			if (mState == State.Normal) SetColor();
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
		set { enabled = value; }
	}

	void OnEnable()
	{
		SetState(isEnabled ? State.Normal : State.Disabled, true);
	}

	void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	/// <summary>Changes the state and colours the target widget for it, at once.</summary>
	public virtual void SetState(State state, bool instant)
	{
		if (mState == state) return;
		mState = state;
		SetColor();
	}

	void SetColor()
	{
		var normal = defaultColor;
		var w = target.GetComponent<UIWidget>();
		if (w != null) w.color = mState == State.Pressed ? pressed : mState == State.Disabled ? disabledColor : normal;
	}
}

public class UIButton : UIButtonColor
{
	public string pressedSprite;
	public string disabledSprite;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	string mNormalSprite;
	bool mNormalSpriteSet;

	public override bool isEnabled
	{
		get
		{
			var col = GetComponent<Collider>();
			return enabled && (col == null || col.enabled);
		}
		set
		{
			if (isEnabled == value) return;
			var col = GetComponent<Collider>();
			if (col != null) col.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>The sprite of the normal state: the target sprite's own until set.</summary>
	public string normalSprite
	{
		get
		{
			if (!mNormalSpriteSet)
			{
				var sprite = target.GetComponent<UISprite>();
				mNormalSprite = sprite != null ? sprite.spriteName : null;
				mNormalSpriteSet = true;
			}
			return mNormalSprite;
		}
		set
		{
			mNormalSprite = value;
			mNormalSpriteSet = true;
			if (mState == State.Normal) ShowSprite(value);
		}
	}

	void OnClick()
	{
		if (isEnabled) EventDelegate.Execute(onClick);
	}

	public void Click()
	{
		OnClick();
	}

	public override void SetState(State state, bool instant)
	{
		if (mState == state) return;
		var normal = normalSprite;
		base.SetState(state, instant);
		ShowSprite(state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : normal);
	}

	void ShowSprite(string name)
	{
		var sprite = target.GetComponent<UISprite>();
		if (sprite != null && !string.IsNullOrEmpty(name)) sprite.spriteName = name;
	}
}
