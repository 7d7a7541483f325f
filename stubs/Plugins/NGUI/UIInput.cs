// Stand-in of the NGUI UI library (not NGUI): UIInput and UIPopupList; the text and the chosen item are kept, shown on the label and reported through onChange (and onSubmit).
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public int characterLimit;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	[SerializeField] string mValue = "";

	public bool isSelected { get; set; }

	/// <summary>The text; cut to characterLimit when one is set; onChange runs when it changes.</summary>
	public string value
	{
		get { return mValue; }
		set
		{
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
			Run(onChange);
		}
	}

	/// <summary>Runs onSubmit, as the return key does, when the input is active.</summary>
	public void Submit()
	{
		if (NGUITools.GetActive(this)) Run(onSubmit);
	}

	/// <summary>Project addition: whether the text is longer than characterLimit allows (none set: never).</summary>
	public bool IsValueTooLong(string text)
	{
		return characterLimit > 0 && text != null && text.Length > characterLimit;
	}

	void Run(List<EventDelegate> list)
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = null; }
	}
}

public class UIPopupList : UIWidgetContainer
{
	public static UIPopupList current;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mSelectedItem;

	/// <summary>The chosen item; onChange runs when it changes.</summary>
	public virtual string value
	{
		get { return mSelectedItem; }
		set
		{
			if (mSelectedItem == value) return;
			mSelectedItem = value;
			if (current != null) return;
			current = this;
			try { EventDelegate.Execute(onChange); }
			finally { current = null; }
		}
	}
}
