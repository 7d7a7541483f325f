// Stand-in of the NGUI UI library (not NGUI): UIWidgetContainer, UIButtonColor and UIButton; state colours and sprites are applied to the target widget at once, clicks run onClick.
using System.Collections.Generic;
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIButtonColor : UIWidgetContainer
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	protected State mState = State.Normal;
	protected UIWidget mWidget;
	Color mDefaultColor;
	bool mInitDone;

	public Color defaultColor
	{
		get { if (!mInitDone) OnInit(); return mDefaultColor; }
		set { if (!mInitDone) OnInit(); mDefaultColor = value; if (mState == State.Normal) UpdateColor(true); }
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		mWidget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = mWidget != null ? mWidget.color : Color.white;
	}

	protected virtual void Awake() { if (!mInitDone) OnInit(); }

	public virtual bool isEnabled { get { return enabled; } set { enabled = value; } }

	/// <summary>
	/// This stub has no OnHover handler, so the Hover state is reached only through SetState, and
	/// releasing a press always goes back to Normal. NGUI's UIButtonColor also reacts to hover
	/// events.
	/// </summary>
	protected virtual void OnPress(bool isPressed)
	{
		if (isEnabled) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone) OnInit();
		if (mState == state) return;
		mState = state;
		UpdateColor(instant);
	}

	/// <summary>Gives the target widget the colour of the current state (nothing animates, so at once either way).</summary>
	public void UpdateColor(bool instant)
	{
		if (!mInitDone) OnInit();
		if (mWidget == null) return;
		switch (mState)
		{
			case State.Hover: mWidget.color = hover; break;
			case State.Pressed: mWidget.color = pressed; break;
			case State.Disabled: mWidget.color = disabledColor; break;
			default: mWidget.color = mDefaultColor; break;
		}
	}
}

public class UIButton : UIButtonColor
{
	/// <summary>The button whose onClick is running.</summary>
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	[SerializeField] string mNormalSprite;
	[SerializeField] bool mIsEnabled = true;
	UISprite mSprite;

	/// <summary>Whether the button takes clicks; also switches its collider and shows the disabled state.</summary>
	public override bool isEnabled
	{
		// NGUI reads this from the object's Collider or Collider2D and also switches a 3D
		// Collider. This stub keeps its own mIsEnabled flag and switches only a Collider2D.
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			Collider2D c2 = GetComponent<Collider2D>();
			if (c2 != null) c2.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	public string normalSprite
	{
		get { if (mSprite == null) OnInit(); return mNormalSprite; }
		set { if (mSprite == null) OnInit(); mNormalSprite = value; if (mState == State.Normal) SetSprite(value); }
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = mWidget as UISprite;
		if (mSprite != null && string.IsNullOrEmpty(mNormalSprite)) mNormalSprite = mSprite.spriteName;
	}

	protected virtual void OnClick()
	{
		if (current != null || !isEnabled) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}

	public override void SetState(State state, bool immediate)
	{
		base.SetState(state, immediate);
		switch (state)
		{
			case State.Hover: SetSprite(hoverSprite); break;
			case State.Pressed: SetSprite(pressedSprite); break;
			case State.Disabled: SetSprite(disabledSprite); break;
			default: SetSprite(mNormalSprite); break;
		}
	}

	void SetSprite(string sp)
	{
		if (mSprite == null) return;
		if (string.IsNullOrEmpty(sp)) sp = mNormalSprite;
		if (!string.IsNullOrEmpty(sp)) mSprite.spriteName = sp;
	}
}
