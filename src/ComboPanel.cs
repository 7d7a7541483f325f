/*
 * Shows the current combo hit count and listens to BattleStatisticsManager's ComboHitChangedEvent
 * while the panel is enabled. A count of zero restores the font saved in Awake, clears the number
 * and hides the hit label. A non-zero count shows the number and plays the tween. It switches to a
 * section font only when the count exactly matches one of sectionFontList's entries.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// @brief: 战斗的连击 
/// </summary>

public class ComboPanel : MonoBehaviour
{

	/// <summary>
	/// 连击字样
	/// </summary>
	public UIWidget comboHit;

	/// <summary>
	/// 连击数
	/// </summary>
	public UILabel comboText;	

	/// <summary>
	/// 连击数变化时候做tween  
	/// </summary>
	private UIPlayTween _comboTween;

	/// <summary>
	/// Font style applied when the hit count equals sectionCount.
	/// </summary>
	[System.Serializable]
	public class SectionFont
	{
		public int sectionCount;
		public int fontSize;
		public Color fontColorTop;
		public Color fontColorBottom;		
	}

	/// <summary>
	/// 连击数字体变化
	/// </summary>
	public List<SectionFont> sectionFontList;

	private SectionFont _defaultFont = new SectionFont();

	void Awake()
	{
		if (comboText == null || comboHit == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("bind error");
			}
			return;
		}

		_comboTween = comboText.GetComponent<UIPlayTween>();
		if( _comboTween == null && Global.DEBUG)
		{
			Debug.LogWarning("can't find combo tween");
		}
		
		comboText.text = string.Empty;
		// The hit label is hidden with a near-zero alpha rather than 0, both here and on reset.
		comboHit.alpha = 0.004f;
		SaveDefaultFont();
	}

	void OnEnable()
    {
        Singleton<BattleStatisticsManager>.Instance.ComboHitChangedEvent += OnComboHitChanged;
		// Resets the display at once, so a re-enabled panel shows no old count.
		OnComboHitChanged(0);
    }

    void OnDisable()
    {
        BattleStatisticsManager statisticsManager = Singleton<BattleStatisticsManager>.Instance;
        if (statisticsManager != null)
        {
            statisticsManager.ComboHitChangedEvent -= OnComboHitChanged;
        }
    }

	void SaveDefaultFont()
	{
		_defaultFont.fontSize = comboText.fontSize;
		_defaultFont.fontColorTop = comboText.gradientTop;
		_defaultFont.fontColorBottom = comboText.gradientBottom;
	}

	SectionFont GetSection(int hitCount)
	{
		for(int i = 0; i < sectionFontList.Count; i++)
		{
			SectionFont section = sectionFontList[i];
			// Only exact matches apply. A count with no match returns null and keeps whatever
			// style was last set; for example, with sections at 10 and 20, a count of 15 keeps the
			// 10 style once 10 has been passed.
			if(hitCount == section.sectionCount)
			{
				return section;
			}
		}
		return null;
	}

	void SetComboTextFont(SectionFont font)
	{
		comboText.fontSize = font.fontSize;
		comboText.gradientTop = font.fontColorTop;
		comboText.gradientBottom = font.fontColorBottom;
	}

	void OnComboHitChanged(int hitCount)
	{
		if(hitCount == 0)
		{	
			SetComboTextFont(_defaultFont);
			comboText.text = string.Empty;
			comboHit.alpha = 0.004f;
		} else {
			SectionFont curSection = GetSection(hitCount);
			if(curSection != null)
			{
				SetComboTextFont(curSection);
			}
			comboHit.alpha = 1.0f;
			comboText.text = hitCount.ToString();
			if(_comboTween != null)
			{
				_comboTween.Play(true);
			}
		}		
	}
}
