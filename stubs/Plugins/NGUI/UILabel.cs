// Stand-in of the NGUI UI library (not NGUI): UILabel, UIFont and NGUIText; text is kept and measured with a simple fixed-advance metric, nothing is drawn.
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }
	public enum Effect { None, Shadow, Outline, Outline8 }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] Object mFont;

	public Color gradientTop = Color.white;
	public Color gradientBottom = new Color(0.7f, 0.7f, 0.7f);
	public bool applyGradient;
	public Color effectColor = Color.black;
	public Effect effectStyle = Effect.None;
	public FontStyle fontStyle = FontStyle.Normal;

	public string text
	{
		get { return mText; }
		set { value = value ?? ""; if (mText != value) { mText = value; ProcessText(); } }
	}

	public int fontSize { get { return mFontSize; } set { if (mFontSize != value) { mFontSize = value; ProcessText(); } } }
	public Overflow overflowMethod { get { return mOverflow; } set { if (mOverflow != value) { mOverflow = value; ProcessText(); } } }
	public Object ambigiousFont { get { return mFont; } set { mFont = value; ProcessText(); } }

	/// <summary>Loads this label's settings into NGUIText for measuring.</summary>
	public void UpdateNGUIText()
	{
		NGUIText.fontSize = mFontSize;
		NGUIText.rectWidth = mWidth;
		NGUIText.regionWidth = mWidth;
	}

	/// <summary>Resizes the widget to the measured text as the overflow method asks.</summary>
	void ProcessText()
	{
		MarkAsChanged();
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		UpdateNGUIText();
		if (mOverflow == Overflow.ResizeFreely) NGUIText.rectWidth = NGUIText.regionWidth = 1000000;
		Vector2 size = NGUIText.CalculatePrintedSize(mText);
		if (mOverflow == Overflow.ResizeFreely) mWidth = Mathf.Max(minWidth, Mathf.RoundToInt(size.x));
		mHeight = Mathf.Max(minHeight, Mathf.RoundToInt(size.y));
	}

	/// <summary>The target of the [url=...] link that holds the character at that index of the text, or null.</summary>
	public string GetUrlAtCharacterIndex(int characterIndex)
	{
		string s = mText;
		if (characterIndex < 0 || characterIndex >= s.Length) return null;
		for (int start = s.LastIndexOf("[url=", characterIndex, System.StringComparison.Ordinal); start >= 0;
			start = start == 0 ? -1 : s.LastIndexOf("[url=", start - 1, System.StringComparison.Ordinal))
		{
			int close = s.IndexOf(']', start);
			if (close < 0) continue;
			int end = s.IndexOf("[/url]", close, System.StringComparison.Ordinal);
			if (end < 0 || characterIndex < end) return s.Substring(start + 5, close - start - 5);
			return null;
		}
		return null;
	}
}

public class UIFont : MonoBehaviour
{
	public Font dynamicFont;
	public FontStyle dynamicFontStyle = FontStyle.Normal;
	public int defaultSize = 16;
	public bool isDynamic { get { return dynamicFont != null; } }
}

/// <summary>Text settings shared by the label being measured; a character advances half the font size (ASCII) or the full size (others).</summary>
public static class NGUIText
{
	public static int fontSize = 16;
	public static int rectWidth = 1000000;
	public static int regionWidth = 1000000;

	/// <summary>Removes the [..] colour and style symbols from the text.</summary>
	public static string StripSymbols(string text)
	{
		if (text == null) return null;
		var sb = new StringBuilder(text.Length);
		for (int i = 0; i < text.Length; i++)
		{
			if (text[i] == '[')
			{
				int close = text.IndexOf(']', i + 1);
				if (close > i && IsSymbol(text.Substring(i + 1, close - i - 1))) { i = close; continue; }
			}
			sb.Append(text[i]);
		}
		return sb.ToString();
	}

	static bool IsSymbol(string s)
	{
		switch (s)
		{
			case "-": case "b": case "/b": case "i": case "/i": case "u": case "/u": case "s": case "/s":
			case "sub": case "/sub": case "sup": case "/sup": case "c": case "/c": case "/url": return true;
		}
		if (s.StartsWith("url=")) return true;
		if (s.Length != 6 && s.Length != 8) return false;
		foreach (char c in s) if (!System.Uri.IsHexDigit(c)) return false;
		return true;
	}

	/// <summary>Width and height the text takes, wrapped at regionWidth.</summary>
	public static Vector2 CalculatePrintedSize(string text)
	{
		text = StripSymbols(text ?? "");
		float maxW = 0f, w = 0f;
		int lines = 1;
		foreach (char c in text)
		{
			if (c == '\n') { lines++; w = 0f; continue; }
			float adv = c < 128 ? fontSize * 0.5f : fontSize;
			if (w > 0f && w + adv > regionWidth) { lines++; w = 0f; }
			w += adv;
			if (w > maxW) maxW = w;
		}
		return new Vector2(maxW, lines * fontSize);
	}
}
