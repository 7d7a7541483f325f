/*
 * Fills a system-type camp sub-panel from the first CampVo that CampMgr returns for a main and sub
 * group. It sets the name, the description, an optional link group bound to the target system, and
 * a time label. A StartTime of 0 selects one localized text; any other value formats StartTime and
 * OverTime into a second localized template.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampSystemPanel : CampBasePanel
{
    public UILabel labelName;
    public UILabel labelTime;
    public UILabel labelDes;
    public CampLinkGroup linkGroup;

    private void Awake()
    {
        if (labelName == null || labelDes == null || linkGroup == null || labelTime == null)
        {
            if (Global.DEBUG)
            {
                UnityEngine.Debug.LogError("CampSystemPanel component not bind!");
            }
        }
        // Fills the _openClosePanel field declared in CampBasePanel.
        _openClosePanel = GetComponent<OpenClosePanel>();
    }

    public override CampSubPanelType SubPanelType
    {
        get
        {
            return CampSubPanelType.System;
        }
    }

    public override void Init(int mainGroup, int subGroup)
    {
        List<CampVo> campVoList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(mainGroup, subGroup);
        // Index 0 is read without a check, so the list must be non-empty.
        CampVo campVo = campVoList[0];
        labelName.text = campVo.Name;
        labelDes.text = campVo.Describe;
        if (linkGroup != null)
        {
            linkGroup.Init(campVo.TargetSystem);
        }
        if (campVo.StartTime == 0)
        {
            labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
        }
        else
        {
            string startTime = StringBuilderExtension.GetTimeFormat1(campVo.StartTime);
            string endTime = StringBuilderExtension.GetTimeFormat1(campVo.OverTime);
            labelTime.text = string.Format(LanUtil.GetLanStr(129503), startTime, endTime);
        }
    }
}
