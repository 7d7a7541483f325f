/*
 * Friends tab of the friendship window. It shows the friend count and the daily received-gift
 * count against limits from FriendSetting config row 1. It also offers a delete mode, toggled by
 * ShowCheckBox, in which checked friends are removed in one request. Receive-all, give-all and
 * blacklist buttons call the friendship manager or open the blacklist panel. The received count
 * also updates from the manager's event while the tab is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendListPanel : FriendshipWapContentComponent
{
    #region Bind variable
    //---------------------------------------------------------------------
    // extern object
    //---------------------------------------------------------------------

    //---------------------------------------------------------------------
    // extern value
    //---------------------------------------------------------------------
    public UIButton _delFriendBtn = null;
    public UIButton _sureDelFriendBtn = null;
    public UIButton _cancelDelFriendBtn = null;
    public UIButton _oneKeyReceiveBtn = null;
    public UIButton _oneKeyGiveBtn = null;
    public UILabel _friendCountLbl = null;
    public UILabel _receivedGiftCountLbl = null;
    public UIButton _blackListBtn = null;
    public OpenClosePanel _blackListOpenClose = null;
    #endregion
    //---------------------------------------------------------------------
    // private object
    //---------------------------------------------------------------------

    //---------------------------------------------------------------------
    // private function
    //---------------------------------------------------------------------
    void Awake()
    {
        // All nine bindings are required; with any one missing, nothing is bound.
        if (_delFriendBtn == null || _sureDelFriendBtn == null ||
            _cancelDelFriendBtn == null || _oneKeyReceiveBtn == null ||
            _oneKeyGiveBtn == null || _friendCountLbl == null ||
            _receivedGiftCountLbl == null || _blackListBtn == null ||
            _blackListOpenClose == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FriendListPanel bind error");
            }
            return;
        }
        _selfOpenClose = GetComponent<OpenClosePanel>();
        BindEvent();
    }

    private void OnPanelStartOpen(object arg1)
    {
        // The received count is set before RefreshUI's open check, and delete mode is switched off
        // on every open.
        SetReceivedCount();
        RefreshUI();
        ShowCheckBox(false);
    }

    public void RefreshUI()
    {
        if (!_selfOpenClose.IsOpened)
            return;

        SetFriendCount();
        UpdateLists();
    }

    private void SetFriendCount()
    {
        int friendCount = GameManager.Instance.FriendShipMgr.GetRelationshipPlayerList(RelationshipType.FriendsList).Count;
        // Config row 1 supplies the limit, so 5 friends against a limit of 50 reads "5/50".
        int max = ConfigManager.Instance.FriendSetting.GetConfigById(1).FriendsMaximumNumber;
        _friendCountLbl.text = string.Format("{0}/{1}", friendCount, max);
    }

    private void SetReceivedCount()
    {
        int count = GameManager.Instance.FriendShipMgr.DailyReceivedCount;
        int max = ConfigManager.Instance.FriendSetting.GetConfigById(1).GiftsMaximumNumber;
        _receivedGiftCountLbl.text = string.Format("{0}/{1}", count, max);
    }

    private void OnPanelStartClose()
    {

    }

    private void OnDelFriendClick()
    {
        ShowCheckBox(true);
    }

    private void OnSureDelFriendClick()
    {

        List<long> delFriends = new List<long>();
        // Collects the player ids of every list item whose checkbox is ticked, from the item list
        // held by the base class.
        for (int i = 0,max = _friendshipItemList.Count; i < max; i++)
        {
            FriendshipItem fi = _friendshipItemList[i];
            if (fi._checkBox.value)
            {
                delFriends.Add(fi.PlayerId);
            }
        }

        // With nothing checked, tip 159963 is shown and delete mode stays on.
        if (delFriends.Count == 0)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159963));
            return;
        }

        GameManager.Instance.FriendShipMgr.RemoveRelationshipPlayers(RelationshipType.FriendsList, delFriends);
        // Delete mode ends right after the removal request is sent.
        ShowCheckBox(false);
    }

    private void OnCancelDelFriendClick()
    {
        ShowCheckBox(false);
    }

    /// <summary>
    /// In delete mode the confirm and cancel buttons replace the delete, receive-all and give-all
    /// buttons; outside it, the reverse.
    /// </summary>
    protected override void ShowCheckBox(bool v)
    {
        base.ShowCheckBox(v);
        _delFriendBtn.gameObject.SetActive(!v);
        _sureDelFriendBtn.gameObject.SetActive(v);
        _cancelDelFriendBtn.gameObject.SetActive(v);


        _oneKeyReceiveBtn.gameObject.SetActive(!v);
        _oneKeyGiveBtn.gameObject.SetActive(!v);
    }

    private void OnOneKeyReceiveClick()
    {
        bool isReceived = GameManager.Instance.FriendShipMgr.ReceiveAllGift();
        // A false result shows tip 159955.
        if (!isReceived)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159955), null);
        }
    }

    private void OnOneKeyGiveClick()
    {
        bool isSent = GameManager.Instance.FriendShipMgr.SendGiftToAllFriends();
        // A false result shows tip 159964.
        if (!isSent)
        {
            AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159964));
        }
    }

    private void OnBlackListClick()
    {
        _blackListOpenClose.Open();
    }

    private void OnDailyReveivedCountChange()
    {
        // Count changes that arrive while the tab is closed are ignored; the count is refreshed on
        // the next open instead.
        if (!_selfOpenClose.IsOpened)
            return;
        SetReceivedCount();
    }

    #region  绑定事件
    protected override void BindEvent()
    {
        base.BindEvent();

        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClose.OnCloseStartEvent += OnPanelStartClose;

        // Subscribes to the manager's daily count event; it is removed in UnBindEvent.
        GameManager.Instance.FriendShipMgr.OnDailyReveivedCountChangeEvent += OnDailyReveivedCountChange;

        EventDelegate.Add(_delFriendBtn.onClick, OnDelFriendClick);
        EventDelegate.Add(_sureDelFriendBtn.onClick, OnSureDelFriendClick);
        EventDelegate.Add(_cancelDelFriendBtn.onClick, OnCancelDelFriendClick);
        EventDelegate.Add(_oneKeyReceiveBtn.onClick, OnOneKeyReceiveClick);
        EventDelegate.Add(_oneKeyGiveBtn.onClick, OnOneKeyGiveClick);
        EventDelegate.Add(_blackListBtn.onClick, OnBlackListClick);
    }

    protected override void UnBindEvent()
    {
        base.UnBindEvent();
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
            _selfOpenClose.OnCloseStartEvent -= OnPanelStartClose;
        }
        // GameManager.Instance is checked so teardown after the manager is gone skips the
        // unsubscribe.
        if (GameManager.Instance)
        {
            GameManager.Instance.FriendShipMgr.OnDailyReveivedCountChangeEvent -= OnDailyReveivedCountChange;
        }
    }

    private void OnDestroy()
    {
        UnBindEvent();
    }

    #endregion
}
