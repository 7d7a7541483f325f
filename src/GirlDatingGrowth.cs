/*
 * Shows a preview of the next daily affection bonus for one girl. UpdateInfo reads her girl
 * config, her buff config and the shared girl setting with id 1. It picks a multiplier that
 * depends on whether she can still be dated today, writes the headline label, fills one label per
 * buff attribute through UpdateGrowthLabel, then repositions the grid. Awake only checks the
 * serialized bindings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 好感加成预览
/// </summary>
public class GirlDatingGrowth : MonoBehaviour
{
    /// <summary>
    /// 下一个加成
    /// </summary>
    public UILabel nextAdditionLabel;
    /// <summary>
    /// 属性列表
    /// </summary>
    public List<UILabel> attributeList;

    /// <summary>
    /// 位置更新
    /// </summary>
    public UIGrid grid;

    private void Awake()
    {
        // This only logs missing bindings in debug builds; the return leaves no state behind, so
        // UpdateInfo can still be called afterwards.
        if (nextAdditionLabel == null
            || attributeList == null
            || grid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("GrilLinkGrowth bind error");
            }
            return;
        }
        
    }

    /// <summary>
    /// 更新姑娘信息详情
    /// </summary>
    public void UpdateInfo(GirlEntity entity)
    {
        //更新每日好感加成
        ConfigManager m_Config = ConfigManager.Instance;
        GirlConfig girlCfg = m_Config.GirlConfig.GetConfigById(entity.Info.GirlId);
        SystemBuffConfig buffCfg = m_Config.SystemBuff.GetConfigById(girlCfg.BuffId);
        // With no buff config for the girl, every label keeps its previous text.
        if (buffCfg == null)
        {
            return;
        }

        GirlSetting girlSetting = m_Config.GirlSetting.GetConfigById(1);
        int dating = 0;

        // This branch covers a girl who is capped or has no dates left. GetEverydayContactRatio
        // must be non-zero, or the modulo throws. Example: MaxDating 25 and a ratio of 10 give
        // rest 5, so a capped girl uses 5. With MaxDating 30, rest is 0 and she uses 10.
        if (entity.IsExceedMaxDatingLevel || !entity.HasDatingTimes)
        {
            nextAdditionLabel.text = LanUtil.GetLanStr(2636);

            int addition = girlSetting.GetEverydayContactRatio();
            int rest =  girlCfg.MaxDating % addition;
            if (entity.IsExceedMaxDatingLevel && rest != 0)
            {
                //有余数
                dating = rest;
            }
            else
            {
                dating = addition;
            }
        }
        else
        {
            // Today's date count indexes the per-date ratio table. A count past the table's end
            // falls back to entry 0 instead of throwing.
            int datingTimes = entity.Info.TodayTimes;
            if (datingTimes >= girlSetting.ContactRatio.Length)
            {
                if (Global.DEBUG) 
                {
                    Debug.LogWarning(string.Format("Girl link times {0} is invalid!", datingTimes));
                }
                dating = girlSetting.ContactRatio[0];
            }
            else
            {
                dating = girlSetting.ContactRatio[datingTimes];
            }
            //显示到满级在具体计算
            if (dating + entity.Info.BuffLevel > girlCfg.MaxDating)
            {
                dating = girlCfg.MaxDating - entity.Info.BuffLevel;
            }
            nextAdditionLabel.text = string.Format(LanUtil.GetLanStr(2635), dating);
            //每日默认1次
            dating = 1;
        }

        //更新属性列表
        AttributeTypeValueEx[] attributes = buffCfg.Attributes;
        // Labels past the buff's attribute count are hidden. Attributes past the label count are
        // not shown at all.
        for (int i = 0; i < attributeList.Count; ++i)
        {
            if (i < attributes.Length)
            {
                attributeList[i].gameObject.SetActive(true);
                //更新属性
                UpdateGrowthLabel(attributeList[i], attributes[i], dating);
            }
            else
            {
                attributeList[i].gameObject.SetActive(false);
            }
        }
        // The grid is repositioned after visibility changes so that hidden labels leave no gaps.
        grid.Reposition();
    }

    private void UpdateGrowthLabel(UILabel label, AttributeTypeValueEx attribute, float growth)
    {
        // Attribute types other than the four handled keep this empty format, so their label text
        // ends up empty.
        string angString = string.Empty;
        AttributeType type = (AttributeType)attribute.type;
        if (type == AttributeType.Atk)
        {
            angString = LanUtil.GetLanStr(3102);
        }
        else if (type == AttributeType.Def)
        {
            angString = LanUtil.GetLanStr(3103);
        }
        else if (type == AttributeType.Hp)
        {
            angString = LanUtil.GetLanStr(3101);
        }
        else if (type == AttributeType.Sp)
        {
            angString = LanUtil.GetLanStr(3104);
        }

        label.text = string.Format(angString, attribute.growth * growth);
    }
}
