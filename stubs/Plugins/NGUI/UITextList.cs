// Stand-in of the NGUI UI library (not NGUI): UITextList, a label that keeps the last paragraphs added and sizes its scroll bar to how much of the text fits.
using System.Collections.Generic;
using UnityEngine;

public class UITextList : MonoBehaviour
{
	public UILabel textLabel;
	public UIProgressBar scrollBar;
	public int paragraphHistory = 100;

	readonly List<string> mParagraphs = new List<string>();
	float mScroll;

	/// <summary>0 shows the top of the text, 1 the bottom; the scroll bar follows.</summary>
	public float scrollValue
	{
		get { return mScroll; }
		set { mScroll = Mathf.Clamp01(value); if (scrollBar != null) scrollBar.value = mScroll; }
	}

	public void Add(string text)
	{
		mParagraphs.Add(text ?? "");
		while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
		Rebuild();
	}

	public void Clear()
	{
		mParagraphs.Clear();
		Rebuild();
	}

	void Rebuild()
	{
		if (textLabel == null) return;
		textLabel.text = string.Join("\n", mParagraphs);
		UIScrollBar sb = scrollBar as UIScrollBar;
		if (sb == null) return;
		textLabel.UpdateNGUIText();
		float full = mParagraphs.Count == 0 ? 0f : NGUIText.CalculatePrintedSize(textLabel.text).y;
		sb.barSize = full > textLabel.height ? textLabel.height / full : 1f;
	}
}
