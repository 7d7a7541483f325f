/*
 * Fills the five stat labels of a tooltip from a CharacterAttributesMin, each as a localized
 * prefix plus a number built in one shared StringBuilder.
 */
using UnityEngine;
using System.Text;

/// <summary>
/// 瓶子属性提示框;
/// </summary>
public class SoulPressAttribute: MonoBehaviour
{
	/// <summary>
	/// 血蓝数值;
	/// </summary>
	public UILabel hpLabel;
	
	/// <summary>
	/// 体力数值;
	/// </summary>
	public UILabel staLabel;
	
	/// <summary>
	/// 攻击力数值;
	/// </summary>
	public UILabel atkLabel;
	
	/// <summary>
	/// 防御数值;
	/// </summary>
	public UILabel defLabel;
	
	/// <summary>
	/// 暴击数值;
	/// </summary>
	public UILabel critLabel;
	
	void Awake()
	{
		// Missing bindings are only reported, and only when Global.DEBUG is set; nothing else
		// changes.
		if (hpLabel == null
		    || staLabel == null
		    || atkLabel == null
		    || defLabel == null
		    || critLabel == null
		    )
		{
			if (Global.DEBUG)
			{
				UnityEngine.Debug.LogWarning("SoulPressAttribute bind error");
			}
		}
	}
	
	/// <summary>
	/// 初始化属性提示面板;
	/// </summary>
	public void Init(CharacterAttributesMin attributes)
	{
		// Global's builder is shared, so it is cleared before each label; CeilToInt rounds up,
		// e.g. hp 99.2 shows 100.
		StringBuilder sb = Global.defaultStringBuilder;
		sb.Clear();
		hpLabel.text = sb.Append(LanUtil.GetLanStr(10)).AppendNumber(Mathf.CeilToInt(attributes.hp)).ToString();
		sb.Clear();
		staLabel.text = sb.Append(LanUtil.GetLanStr(15)).AppendNumber(Mathf.CeilToInt(attributes.sta)).ToString();
		sb.Clear();
		atkLabel.text = sb.Append(LanUtil.GetLanStr(12)).AppendNumber(Mathf.CeilToInt(attributes.atk)).ToString();
		sb.Clear();
		defLabel.text = sb.Append(LanUtil.GetLanStr(14)).AppendNumber(Mathf.CeilToInt(attributes.def)).ToString();
		sb.Clear();
		// Picks one of two format strings by the thousandths digit: crit 0.12 gives 120, remainder
		// 0, id 32; crit 0.125 gives 125, remainder 5, id 34.
		int critFormatId = (Mathf.RoundToInt(attributes.crit * 1000) % 10) == 0 ? 32 : 34;
		critLabel.text = sb.AppendFormat(LanUtil.GetLanStr(critFormatId), attributes.crit).ToString();
	}
}
