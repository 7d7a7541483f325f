/*
 * Refills a result panel each time its OpenClosePanel starts opening: win and loss counts, a
 * rolling score-change text and a grid of reward icons. The grid is hidden when the player has not
 * joined or the season is in the play-off slot. Otherwise, clones from the previous opening are
 * destroyed and new ones are instantiated from a template, using the win or fail reward list. The
 * grid orders its icons through a custom sort by item id.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class WarriorsGiveUpPanel : MonoBehaviour
{
    public UILabel labelFightResult;
    public TextRoll scoreRoll;
    public float increaseDuration;
    public UIGridSpec itemGrid;
    public ItemIconInfo templeItem;

    private OpenClosePanel _selfOpenClosePanel;
    private const int _totalTimes = 3;
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
    public OpenClosePanel OpenClosePanel { get { return _selfOpenClosePanel; } }

    void Awake()
    {
        // If any binding is missing, Awake returns before hooking events, so the panel never
        // refreshes on open and _selfOpenClosePanel stays null; OnDestroy checks for this.
        if(scoreRoll == null || labelFightResult == null || templeItem == null || itemGrid == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError(" WarriorsGiveUpPanel Bind Error: bind objects can not be null.");
            }
            return;
        }
        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenPanelStart;
        // With Custom sorting, the grid's onCustomSort handler (OnSortItem here) is used to order
        // its children.
        itemGrid.sorting = UIGridSpec.Sorting.Custom;
        itemGrid.onCustomSort += OnSortItem;
    }

    void OnDestroy()
    {
        if(_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenPanelStart;
        }
        if(itemGrid != null)
        {
            itemGrid.onCustomSort -= OnSortItem;
        }
    }

    #region PanelOpen
    private void OnOpenPanelStart(object param)
    {
        UpdateChangeScoreRoll();
    }

    private void UpdateChangeScoreRoll()
    {
        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;
        WarriorsMgr.BattleTimes times = mgr.GetCurBattleTimes();
        labelFightResult.text = string.Format(LanUtil.GetLanStr(104522), times.win, times.lose);

        // For example, PreScore 1200 and CurScore 1185 give -15, which selects the losing text and
        // rolls 15.
        int changedScore = mgr.CurScore - mgr.PreScore;
        // A change of zero takes the second text, and isWin below is false for it too.
        string tipStr = (changedScore > 0) ? LanUtil.GetLanStr(104510) : LanUtil.GetLanStr(104511);

        scoreRoll.UpdateAttibute(Mathf.Abs(changedScore), tipStr, increaseDuration, 0);

        WarriorsMgr.TimeSlot curSlot = mgr.CurrentSeason;
        bool isJoinGame = mgr.IsJoinGame;
        if (isJoinGame == false || curSlot == WarriorsMgr.TimeSlot.PlayOff)
        {
            itemGrid.gameObject.SetActive(false);
            return;
        }

        bool isWin = changedScore > 0;
        itemGrid.gameObject.SetActive(true);
        // Destroys every clone from the previous opening but never the template, which is then
        // hidden and re-added at index 0, so new clones start at index 1.
        for (int k = 0; k < _rewardList.Count; k++)
        {
            if (_rewardList[k] != null && _rewardList[k] != templeItem)
            {
                _rewardList[k].gameObject.SetActive(false);
                Object.Destroy(_rewardList[k].gameObject);
            }
        }
        _rewardList.Clear();
        templeItem.gameObject.SetActive(false);
        _rewardList.Add(templeItem);
        SetReward(isWin);
    }

    private void SetReward(bool isSuccess)
    {
        WarriorsMgr mgr = Singleton<GameManager>.Instance.WarriorsMgr;
        List<ItemInfo> rewardList = null;

        // Rewards are shown only when the daily win-times reward flag is true; otherwise
        // rewardList stays null, maxCount is 0 and nothing is instantiated.
        bool isRecivied = mgr.IsReceivedDailyWinTimesReward;
        if (isRecivied)
        {
            if (isSuccess)
            {
                rewardList = mgr.WinRewardList;
            }
            else
            {
                rewardList = mgr.FailRewardList;
            }
        }

        int maxCount = 0;
        if(rewardList != null)
        {
            maxCount = rewardList.Count;
        }

        int i = 0;
        for (; i < maxCount; i++)
        {
            int itemId = rewardList[i].ItemId;
            int itemCount = rewardList[i].ItemCount;
            Transform templeTransform = templeItem.transform;
            Transform parentTransform = itemGrid.transform;
            // Each clone starts at the template's world position, is moved under the grid, and
            // gets its scale reset to one and its local rotation copied from the template.
            ItemIconInfo itemIcon = Object.Instantiate(templeItem, templeTransform.position, templeTransform.rotation) as ItemIconInfo;
            Transform itemIconTransform = itemIcon.transform;
            itemIconTransform.parent = parentTransform;
            itemIconTransform.localScale = Vector3.one;
            itemIconTransform.localRotation = templeTransform.localRotation;
            _rewardList.Add(itemIcon);
            itemIcon.gameObject.SetActive(true);
            itemIcon.SetItem(itemId, itemCount, null, 0);
        }

        for (; i < _rewardList.Count - 1; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        itemGrid.Reposition();
    }

    private int OnSortItem(Transform left, Transform right)
    {
        ItemIconInfo leftItemIcon = left.GetComponent<ItemIconInfo>();
        ItemIconInfo rightItemIcon = right.GetComponent<ItemIconInfo>();

        return SortItem(leftItemIcon, rightItemIcon);
    }

    private int SortItem(ItemIconInfo left, ItemIconInfo right)
    {
        // Never returns 0; for equal ids it returns 1.
        return left.ItemId < right.ItemId ? -1 : 1;
    }
    #endregion

}
