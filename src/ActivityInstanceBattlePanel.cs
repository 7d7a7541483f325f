/*
 * Shows the recommended fight ability and a reward preview for the currently selected activity
 * instance each time the panel starts opening. Awake collects the ItemIconInfo children under the
 * grid, hides them and keeps the first as a template. UpdateReward then reuses these icons, clones
 * the template when the preview needs more, hides the surplus and repositions the grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityInstanceBattlePanel : MonoBehaviour
{
    private OpenClosePanel _selfOpenClose;
    public UIGrid _gridReward;
    public UILabel recommendFightAbilityLbl;
    private ItemIconInfo _rewardIcon;
    private List<ItemIconInfo> _rewardList;

    private void Awake()
    {
        if(null == _gridReward || null == recommendFightAbilityLbl)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("ActivityInstanceBattlePanel component not bind!");
            }
            return;
        }
        _selfOpenClose = this.GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnOpenStart;

        _rewardList = new List<ItemIconInfo>();
        _gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardList);
        for (int i = 0; i < _rewardList.Count; ++i)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        // The grid must hold at least one ItemIconInfo, since the first one becomes the clone
        // template.
        _rewardIcon = _rewardList[0];
    }

    private void OnOpenStart(object param)
    {
        RefreshUI();
    }

    private void RefreshUI()
    {
        ActivityInstanceData data = Singleton<GameManager>.Instance.ActivityInstanceMgr.GetCurData();
        UpdateReward(data);
        
    }

    private void UpdateReward(ActivityInstanceData data)
    {
        int[] rewardList = data.ActivityInstanceConfig.RewardPreview;
        recommendFightAbilityLbl.text = string.Format(LanUtil.GetLanStr(StaticLanguageID.Common_3838),
            data.ActivityInstanceConfig.RecommendFightAbility);
        ItemIconInfo icon = null;
        for (int i = 0; i < rewardList.Length; ++i)
        {
            if(i<_rewardList.Count)
            {
                icon = _rewardList[i];
            }
            else
            {
                // Each clone copies the template's position, rotation, parent and scale and is
                // added to _rewardList so later refreshes reuse it; for example, 2 icons and 4
                // preview ids produce 2 clones.
                Transform t = _rewardIcon.transform;
                icon = GameObject.Instantiate<ItemIconInfo>(_rewardIcon, t.position, t.rotation) as ItemIconInfo;
                icon.transform.parent = t.parent;
                icon.transform.localScale = t.localScale;
                _rewardList.Add(icon);
            }
            icon.gameObject.SetActive(true);
            icon.SetItem(rewardList[i], null);
        }
        // Icons beyond the preview length are hidden but kept for reuse.
        for (int i = rewardList.Length; i < _rewardList.Count; ++i)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        _gridReward.Reposition();
    }
}
