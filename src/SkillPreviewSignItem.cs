/*
 * One sign tag in the skill preview, where UpdateSign tints the background from a color table id
 * and sets the localized text.
 */
using UnityEngine;

public class SkillPreviewSignItem : MonoBehaviour
{
	public UISprite backSpr;
	public UILabel descLabel;

	// Use this for initialization
	private void Awake()
	{
		if (backSpr == null || descLabel == null)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("SkillPreviewTagItem bind error");
			}
			return;
		}
	}
	
	public void UpdateSign(SkillSign sign)
	{
		this.backSpr.color = SceneSingleton<ColorConfig>.Instance.GetColor(sign.backColorId);
		this.descLabel.text = LanUtil.GetLanStr(sign.descId);
	}
}
