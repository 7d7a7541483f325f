/*
 * Shows the count of one extra reward item and delays that refresh when the player's pass count
 * has changed. Each call to UpdateItemInfo reads MemoryRoadMgr's accumulated-reward lookups. When
 * a change yields a positive reward count, it fires onRewardCountChange first and redraws the
 * label only after delayUpdateItem seconds.
 */
using UnityEngine;

public class MemoryRoadExtraRewardItem:MonoBehaviour {
    public UILabel labelCount;

    private int _itemId;

    /// <summary>
    /// Fired once for each call that finds a positive reward count after a pass-count change.
    /// </summary>
    public EventDelegate onRewardCountChange = new EventDelegate ();

    /// <summary>
    /// Seconds to wait, in unscaled time, before redrawing after a reward count change.
    /// </summary>
    public float delayUpdateItem = 1;

    private void Awake (){
        if (labelCount == null) {
            if(Global.DEBUG){
                Debug.LogError("MemoryRoadExtraRewardItem component not bind!");
            }
        }
    }

    public void UpdateItemInfo(int itemId){
        _itemId = itemId;
        bool reset = false;
        MemoryRoadMgr memoryRoadMgr = GameManager.Instance.MemoryRoadMgr;
        if (memoryRoadMgr.IsPassTimesChanged) {
            // check if reward changed
            int maxStage = Mathf.Min(memoryRoadMgr.PassTimes, ConfigManager.Instance.MemoryRoadRewardConfig.GetLastRewardConfig().StageId);
            int count = MemoryRoadMgr.GetExtraRewardItemCount(_itemId, maxStage);
            if (count > 0) {
                // update again after delay
                reset = true;
                // notify event
                onRewardCountChange.Execute();
            }
        }

        // The delayed path leaves the old count on screen until the timer fires.
        if (reset) {
            TimerEventMgr.Instance.Add(delayUpdateItem, UpdateItemInfo, TimeType.Unscaled);
        }else{
            UpdateItemInfo();
        }
    }

    private void UpdateItemInfo(){
        MemoryRoadMgr memoryRoadMgr = GameManager.Instance.MemoryRoadMgr;

        ItemInfo curItemInfo = memoryRoadMgr.GetAccumulatedRewardItem(_itemId);
        ItemInfo newItemInfo = memoryRoadMgr.GetNewAccumulatedRewardItem(_itemId);
        // A missing ItemInfo counts as 0 on either side.
        int curCount = curItemInfo != null ? curItemInfo.ItemCount : 0;
        int newCount = newItemInfo != null ? newItemInfo.ItemCount : 0;

        labelCount.text = string.Format(LanUtil.GetLanStr(103007), newCount, curCount);
    }
}
