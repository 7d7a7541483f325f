/*
 * Sub panel for a single reward camp. Init takes the first CampVo of the groups, fills the
 * CampRewardVoItem and writes the time range. Later updates go only to the item, so the time label
 * changes only on Init.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampSingleRewardVoPanel : CampBasePanel {

    /// <summary>
    /// Receives Init once per selection and every UpdateInfo that CampPanel forwards for this camp.
    /// </summary>
    public CampRewardVoItem campVoItem;

    public UILabel labelTime;

    private void Awake() {
        if (campVoItem == null || labelTime == null) {
            if (Global.DEBUG) {
                Debug.LogError("CampSingleRewardVoPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
    }

    public override CampSubPanelType SubPanelType {
        get { return CampSubPanelType.SingleReward; }
    }


    public override void Init(int mainGroup, int subGroup) {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        List<CampVo> campVoList = gameMgr.CampMgr.GetCampVoList(mainGroup, subGroup);
        CampVo campVo = campVoList[0];
        campVoItem.Init(campVo);

        // StartTime 0 selects one fixed text; otherwise the start and end times are formatted into
        // a range.
        if (campVo.StartTime == 0) {
            labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
        } else {
            string start = StringBuilderExtension.GetTimeFormat1(campVo.StartTime);
            string end = StringBuilderExtension.GetTimeFormat1(campVo.OverTime);
            labelTime.text = string.Format(LanUtil.GetLanStr(129503), start, end);
        }
    }

    public override void UpdateInfo(CampVo campVo) {
        campVoItem.UpdateInfo(campVo);
    }
}
