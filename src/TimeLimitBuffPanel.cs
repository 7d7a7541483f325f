/*
 * Keeps a grid of TimeLimitBuff items in step with BuffMgr's list of time-limited global buffs. It
 * rebuilds the items on enable and whenever a time-limited buff is added or removed, passes each
 * countdown tick to the items, and shows a tip when a spa buff expires. Items come from a pool
 * whose first entry is the template. Each used item is named by its index plus NAME_INDEX, and the
 * grid's custom sort orders children by that number. Handlers are subscribed in Awake and removed
 * in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 额外的BUFF面板
/// </summary>
public class TimeLimitBuffPanel : MonoBehaviour
{
    /// <summary>
    /// Offset added to each item's list index to form its name, which SortItem parses back to order
    /// the grid.
    /// </summary>
    private const int NAME_INDEX = 2;
    
    public UIGrid buffGrid;
    public TimeLimitBuff templateBuff;

    //存储TimeLimitBuff的列表
    private List<TimeLimitBuff> _timeLimitBuffList = new List<TimeLimitBuff>();

    private void Awake()
    {
        if (buffGrid == null || templateBuff == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("TimeLimitBuffPanel component not bind!");
            }
        }

        GameManager gameMgr = GameManager.Instance;

        gameMgr.BuffMgr.OnGlobalBuffChangedEvent += OnGlobalBuffChanged;
        gameMgr.BuffMgr.TemporaryBuffTimeUpdateEvent += OnBuffTimeUpdate;
        gameMgr.HotSpringMgr.OnSpaBuffExpiredEvent += OnSpaBuffExpired;
        
        // The template is pool entry 0 and becomes the first buff item.
        _timeLimitBuffList.Add(templateBuff);
        
        buffGrid.sorting = UIGrid.Sorting.Custom;
        buffGrid.onCustomSort += SortItem;
    }

    private void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
	        gameMgr.BuffMgr.OnGlobalBuffChangedEvent -= OnGlobalBuffChanged;
	        gameMgr.BuffMgr.TemporaryBuffTimeUpdateEvent -= OnBuffTimeUpdate;
	        gameMgr.HotSpringMgr.OnSpaBuffExpiredEvent -= OnSpaBuffExpired;
        }
    }

    private void OnEnable()
    {
        UpdateTimeLimitBuff();
    }

    /// <summary>
    /// Shows a tip only while the panel is in the hierarchy. Normal and special spa buffs use
    /// different message ids, and any other type looks up id 0.
    /// </summary>
    private void OnSpaBuffExpired(BuffSystemType buffType)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        int messageId = 0;
        if (buffType == BuffSystemType.NormalSpaBuff)
        {
            messageId = 4012;
        }
        else if (buffType == BuffSystemType.SpecialSpaBuff)
        {
            messageId = 4010;
        }
        
        Singleton<AlertMgr>.Instance.OpenSimpleTips(
            LanUtil.GetLanStr(messageId));
    }

    /// <summary>
    /// 全局Buff状态改变回调
    /// </summary>
    /// <param name="type">增加/移除</param>
    /// <param name="isTimeLimited">是否有时间限制</param>
    private void OnGlobalBuffChanged(GlobalBuffUpdateType type, 
                                                    bool isTimeLimited)
    {
        // Only additions or removals of time-limited buffs change which items exist, so all other
        // changes are ignored.
        bool isUpdateBuff = isTimeLimited && 
                            (type == GlobalBuffUpdateType.Remove || 
                             type == GlobalBuffUpdateType.Add);
        if (!isUpdateBuff)
        {
            return;
        }
        
        UpdateTimeLimitBuff();
    }
    
    private void OnBuffTimeUpdate()
    {
        // Ticks the first length items, one per time-limited buff, in the same order
        // UpdateTimeLimitBuff assigned them.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        
        List<BuffInfo> timeLimitedBuffList = 
                Singleton<GameManager>.Instance.BuffMgr.TimeLimitedGlobalBuffList;
        int length = timeLimitedBuffList.Count;
        
        for (int i = 0; i < length; i++)
        {
            TimeLimitBuff item = _timeLimitBuffList[i];
            item.UpdateBuffTime();
        }
    }

    /// <summary>
    /// 更新时限Buff
    /// </summary>
    private void UpdateTimeLimitBuff()
    {
        // Skipped while inactive. OnEnable runs it again, so changes made while hidden appear the
        // next time the panel shows.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        
        TimeLimitBuff item;
        List<BuffInfo> timeLimitedBuffList = 
                Singleton<GameManager>.Instance.BuffMgr.TimeLimitedGlobalBuffList;
        int length = timeLimitedBuffList.Count;
        for (int i = 0; i < length; i++)
        {
            BuffInfo buffInfo = timeLimitedBuffList[i];
            if (i < _timeLimitBuffList.Count)
            {
                item = _timeLimitBuffList[i];
            }
            else
            {
                Transform itemTransform = templateBuff.transform;
                item = Instantiate(templateBuff, itemTransform.position, 
                                   itemTransform.rotation) as TimeLimitBuff;
                item.transform.parent = itemTransform.parent;
                item.transform.localScale = itemTransform.localScale;
                _timeLimitBuffList.Add(item);
            }
            item.SetBuff(buffInfo.Id);
            item.gameObject.SetActive(true);
            // Naming items by position lets SortItem preserve list order: buff 0 is named "2" and
            // buff 1 is named "3".
            item.name = (i + NAME_INDEX).ToString();
        }

        length = _timeLimitBuffList.Count;
        for (int i = timeLimitedBuffList.Count; i < length; i++)
        {
            _timeLimitBuffList[i].gameObject.SetActive(false);
        }
        
        // Reposition is called directly instead of setting a flag, so the layout updates
        // immediately.
        buffGrid.Reposition();
    }
    
    /// <summary>
    /// Compares names as integers so that "10" sorts after "9", which a string comparison would not
    /// do. Every child name must parse as an integer.
    /// </summary>
    private static int SortItem(Transform a, Transform b)
    {
        //按Index排序
        int indexA = Convert.ToInt32(a.name);
        int indexB = Convert.ToInt32(b.name);
        
        return indexA.CompareTo(indexB);
    }
}
