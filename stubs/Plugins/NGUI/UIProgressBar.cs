// Stand-in of the NGUI UI library (not NGUI): UIProgressBar, UISlider and UIScrollBar; the value is kept, shown as the foreground's fill and reported through onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : UIWidgetContainer
{
	public static UIProgressBar current;

	public UIWidget foregroundWidget;
	public UIWidget thumb;
	public int numberOfSteps;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected UIWidget mBG;
	[SerializeField] protected float mValue = 1f;

	public UIWidget backgroundWidget { get { return mBG; } set { mBG = value; } }

	/// <summary>0..1, snapped to numberOfSteps when set; onChange runs when it changes.</summary>
	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			float before = this.value;
			mValue = v;
			ForceUpdate();
			if (before != this.value && current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	/// <summary>Alpha of the bar's widgets.</summary>
	public float alpha
	{
		get { return foregroundWidget != null ? foregroundWidget.alpha : mBG != null ? mBG.alpha : 1f; }
		set
		{
			if (foregroundWidget != null) foregroundWidget.alpha = value;
			if (mBG != null) mBG.alpha = value;
			if (thumb != null) thumb.alpha = value;
		}
	}

	/// <summary>Shows the value on the foreground: a sprite's fill amount.</summary>
	protected virtual void ForceUpdate()
	{
		UIBasicSprite sp = foregroundWidget as UIBasicSprite;
		if (sp != null) sp.fillAmount = value;
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UISlider
{
	[SerializeField] protected float mSize = 1f;

	/// <summary>Share of the content that is in view, 0..1.</summary>
	public float barSize
	{
		get { return mSize; }
		set { mSize = Mathf.Clamp01(value); }
	}

	protected override void ForceUpdate() { }
}
