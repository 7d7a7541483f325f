/*
 * Fills a reward preview panel each time it starts opening, using the current reward config from
 * the memory road manager. Cycle-reward counts go into a fixed set of labels, or a "no extra
 * reward" label is shown when the config has no cycle rewards. Base reward items go into a grid of
 * pooled icons. The first icon found under the grid at Awake serves as the template for extra
 * clones, and surplus icons are hidden instead of destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class MemoryRoadBattle : MonoBehaviour
{
    public UILabel noExtraRewardLabel;
    public UIGrid rewardGrid;
    public GameObject extraRewardNode;
    public UILabel[] extraReward;

    /// <summary>
    /// Template for new icons: clones copy its position, rotation, parent and local scale.
    /// </summary>
    private ItemIconInfo _rewardIcon;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Icon pool that only grows; icons past the current reward count stay in it but are hidden.
    /// </summary>
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

    public void Awake()
    {
        if (noExtraRewardLabel == null || rewardGrid == null || extraRewardNode == null)
        {
            if (Global.DEBUG) Debug.LogWarning("MemoryRoadBattle bind error!");
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // Both refreshes run on every open start; the handler is detached again in OnDestroy.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;
        rewardGrid.GetComponentsInChildren<ItemIconInfo>(_rewardList);
        // The grid must already hold at least one ItemIconInfo child when Awake runs, because
        // index 0 is read as the template.
        _rewardIcon = _rewardList[0];
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        UpdateCycleReward();
        UpdateReward();
    }

    private void UpdateCycleReward()
    {
        MemoryRoadMgr memoryRoadMgr = Singleton<GameManager>.Instance.MemoryRoadMgr;
        MemoryRoadRewardConfig curRewardConfig = MemoryRoadMgr.GetMemoryRoadRewardConfig(memoryRoadMgr.CurRewardId);
        // The config's cycle rewards only decide which node is visible; the label texts come from
        // the shared setting's preview list.
        if (curRewardConfig.CycleReward.Length > 0)
        {
            int[] cycleRewardPreview = MemoryRoadMgr.GetMemoryRoadSetting().CycleRewardPreview;
            int curRewardId = memoryRoadMgr.CurRewardId;
            // The loop runs over the setting's preview list, so extraReward needs at least that
            // many labels. For example, a preview of two ids writes labels 0 and 1.
            for (int rewardItemIndex = 0; rewardItemIndex < cycleRewardPreview.Length; ++rewardItemIndex)
            {
                int rewardId = cycleRewardPreview[rewardItemIndex];
                int itemCount = MemoryRoadMgr.GetExtraRewardItemCount(rewardId, curRewardId);
                extraReward[rewardItemIndex].text = string.Format(LanUtil.GetLanStr(6516), itemCount);
            }
            extraRewardNode.SetActive(true);
            noExtraRewardLabel.gameObject.SetActive(false);
        }
        else
        {
            extraRewardNode.SetActive(false);
            noExtraRewardLabel.gameObject.SetActive(true);
        }
    }

    private void UpdateReward()
    {
        MemoryRoadMgr memoryRoadMgr = Singleton<GameManager>.Instance.MemoryRoadMgr;
        MemoryRoadRewardConfig baseRewardConfig = MemoryRoadMgr.GetMemoryRoadRewardConfig(memoryRoadMgr.CurRewardId);
        RewardItem[] rewardList = baseRewardConfig.BaseReward;
        int rewardCount = rewardList.Length;
        int createCount = 0;
        // createCount carries over into the second loop. With 3 rewards and a pool of 5, icons 0–2
        // are filled and 3–4 are hidden. With 7 rewards, 2 clones are added and nothing is hidden.
        for (; createCount < rewardCount; ++createCount)
        {
            ItemIconInfo itemIcon;
            if (createCount < _rewardList.Count)
            {
                itemIcon = _rewardList[createCount];
            }
            else
            {
                Transform parentTrans = _rewardIcon.transform;
                itemIcon = GameObject.Instantiate(_rewardIcon, parentTrans.position, parentTrans.rotation) as ItemIconInfo;
                itemIcon.transform.parent = parentTrans.parent;
                // Setting parent keeps the world transform, so the template's local scale is
                // copied afterwards to match its siblings.
                itemIcon.transform.localScale = parentTrans.localScale;
                _rewardList.Add(itemIcon);
            }
            itemIcon.gameObject.SetActive(true);
            itemIcon.SetItem(rewardList[createCount].itemId, rewardList[createCount].itemCount);
        }
        rewardCount = _rewardList.Count;
        for (; createCount < rewardCount; ++createCount)
        {
            _rewardList[createCount].gameObject.SetActive(false);
        }
        // Runs after the active set changes so the grid lays the icons out again.
        rewardGrid.Reposition();
    }
}
