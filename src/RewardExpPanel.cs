/*
 * Shows the experience and item rewards for a Tower/Arena stage in a fixed set of icon slots, and
 * fires LevelUpEvent when the player's level has risen. The level is recorded in Awake and again
 * at each battle start; when the panel finishes opening, it is compared with the current level.
 * SetReward accepts ItemInfo or RewardItem lists and fills slots in order, hiding the slots that
 * are not used. The close button follows the shared cycle: enable, show when opening finishes,
 * clear when closing finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//Tower/Arena过关的奖励经验
[RequireComponent(typeof(OpenClosePanel))]
public class RewardExpPanel : MonoBehaviour
{
    /// <summary>
    /// Pairs a count label with an icon for one reward slot. Both fields are references, so a copy
    /// of the struct still edits the same UI objects.
    /// </summary>
    [Serializable]
    public struct ItemIcon
    {
        public UILabel label;
        public ItemIconInfo icon;
    }

    public ItemIcon[] rewardIcon;
    public UIEventTrigger closeTrigger;
    public UIGrid grid;

    public UILabel labelDescription;

    public List<EventDelegate> LevelUpEvent;

    private OpenClosePanel _selfOpenClosePanel;
    private bool _enableCloseTrigger;

    /// <summary>
    /// Player level at the last battle start or level-up, used as the baseline for detecting a
    /// level-up.
    /// </summary>
    private int _lastLevel;
    /// <summary>
    /// Reused buffer for converted ItemInfo lists, cleared on each call.
    /// </summary>
    private List<RewardItem> _rewardList = new List<RewardItem>();

    public OpenClosePanel OpenClosePanel
    {
        get
        {
            return _selfOpenClosePanel;
        }
    }

    public bool EnableCloseTrigger
    {
        get
        {
            return _enableCloseTrigger;
        }

        set
        {
            _enableCloseTrigger = value;
        }
    }

    void Awake()
    {
        if (closeTrigger == null || grid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenFinishedEvent += OnPanelOpenFinished;
        _selfOpenClosePanel.OnCloseFinishedEvent += OnPanelCloseFinished;
        EventDelegate.Add(closeTrigger.onClick, ClosePanel);

        BattleMgr battleMgr = GameManager.Instance.Battle;
        // The baseline is re-read at each battle start, so a level-up is measured against the
        // level the battle began with.
        battleMgr.OnBattleStartEvent += OnBattleStart;

        _lastLevel = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;
    }

    void OnPanelOpenFinished()
    {
        int curLevel = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        // The baseline moves to the new level before the event fires, so reopening without another
        // level change does not fire it again. For example, with baseline 10 and level 12, it
        // fires once and the baseline becomes 12.
        if (curLevel > _lastLevel)
        {
            _lastLevel = curLevel;
            EventDelegate.Execute(LevelUpEvent);
        }

        if (_enableCloseTrigger)
        {
            closeTrigger.gameObject.SetActive(true);
        }
    }

    void OnPanelCloseFinished()
    {
        _enableCloseTrigger = false;
        closeTrigger.gameObject.SetActive(false);
    }

    void OnBattleStart(bool isSuccess)
    {
        _lastLevel = GameManager.Instance.MainPlayer.PlayerInfo.PlayerLevel;
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenFinishedEvent -= OnPanelOpenFinished;
            _selfOpenClosePanel.OnCloseFinishedEvent -= OnPanelCloseFinished;
        }

        GameManager gameMgr = GameManager.Instance;
        // The GameManager instance may already be gone during teardown, so it is checked before
        // unsubscribing.
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleStartEvent -= OnBattleStart;
        }
    }

    public void SetReward(List<ItemInfo> itemList, string description = null)
    {
        _rewardList.Clear();

        // Copies each item's id and count into the shared buffer so both overloads use the same
        // display path.
        for (int i = 0; i < itemList.Count; i++)
        {
            ItemInfo item = itemList[i];
            _rewardList.Add(new RewardItem() { itemId = item.ItemId, itemCount = item.ItemCount });
        }

        SetReward(_rewardList, description);
    }

    public void SetReward(List<RewardItem> itemList, string description = null)
    {
        // More items than slots is rejected as a whole, and the slots keep showing the previous
        // rewards.
        if (itemList.Count > rewardIcon.Length)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid Item Number:{0}", itemList.Count));
            }
            return;
        }

        int i = 0;
        for (i = 0; i < itemList.Count; i++)
        {
            ItemIcon item = rewardIcon[i];
            // Each count goes into a localized format string looked up by id.
            item.label.text = string.Format(LanUtil.GetLanStr(2004), itemList[i].itemCount);
            item.icon.SetItemEx(itemList[i].itemId);
            item.icon.gameObject.SetActive(true);
        }
        // Continues from the first unused slot. For example, with 4 slots and 2 items, slots 2 and
        // 3 have their icons hidden.
        for (int j = i; j < rewardIcon.Length; j++)
        {
            rewardIcon[j].icon.gameObject.SetActive(false);
        }

        // Asks the grid to lay out again, since the set of active icons may have changed.
        grid.repositionNow = true;

        if (labelDescription != null)
        {
            // A null or empty description clears the label instead of keeping old text.
            labelDescription.text = string.IsNullOrEmpty(description) ? string.Empty : description;
        }
    }

    void ClosePanel()
    {
        _selfOpenClosePanel.Close(false);
    }
}
