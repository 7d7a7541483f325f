/*
 * Shows one announcement entry from CampMgr: its name, description, time range and links. Init
 * takes the first CampVo for the given group pair, shows a start-to-end time or a fixed text when
 * StartTime is 0, and passes the entry's TargetSystem to the link group.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 游戏公告界面，展示顶部信息以及下面链接和页面
/// </summary>
public class CampAnnouncementPanel : CampBasePanel
{
    public UILabel labelName;
    public UILabel labelTime;
    public UILabel labelDes;
    public CampLinkGroup linkGroup;

    void Awake()
    {
        // A missing binding is only logged, and Awake still fetches the OpenClosePanel.
        if (labelName == null || labelDes == null || 
            labelTime == null || linkGroup == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CampAnnouncementPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
    }

    /// <summary>
    /// 索引
    /// </summary>
    public override CampSubPanelType SubPanelType
    {
        get { return CampSubPanelType.Announcement; }
    }

    /// <summary>
    /// 初始化界面
    /// </summary>
    public override void Init(int mainGroup, int subGroup)
    {
        List<CampVo> campVolist = GameManager.Instance.CampMgr.GetCampVoList(mainGroup, subGroup);
        // Only the first entry is shown. An empty list makes this index throw.
        CampVo campVo = campVolist[0];

        labelName.text = campVo.Name;
        labelDes.text = campVo.Describe;

        // A StartTime of 0 shows string 129502 inside format 129506 instead of a date range.
        if (campVo.StartTime == 0)
        {
            labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
        }
        else
        {
            string timeFormatFrom = StringBuilderExtension.GetTimeFormat1(campVo.StartTime);
            string timeFormatTo = StringBuilderExtension.GetTimeFormat1(campVo.OverTime);

            labelTime.text = string.Format(LanUtil.GetLanStr(129503), timeFormatFrom, timeFormatTo);
        }

        if (linkGroup != null)
        {
            linkGroup.Init(campVo.TargetSystem);
        }
    }

    /// <summary>
    /// Does nothing; the content changes only through Init.
    /// </summary>
    public override void UpdateInfo(CampVo info)
    {
    }

}
