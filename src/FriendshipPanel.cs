/*
 * Hosts the friendship screen: five sub-panels that tab buttons switch between, plus hint markers
 * driven by FriendShipMgr's flags. It subscribes to FriendShipMgr events and routes each refresh
 * to the sub-panel for that RelationshipType. It turns friend error codes into localized tips and
 * opens the reward panel for received gifts. Almost every manager handler returns early while this
 * panel's own OpenClosePanel is closed; the exceptions are OnLunchChat, and
 * OnSelectWhisperPlayerChat, which opens the panel instead. Subscriptions are made from Awake and
 * removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;

public class FriendshipPanel : MonoBehaviour
{
    /// <summary>
    /// Taken from this GameObject in Awake; its IsOpened flag gates the manager event handlers
    /// below.
    /// </summary>
    private OpenClosePanel _selfOpenClose;

    public OpenClosePanel _recentContactPanel;
    public OpenClosePanel _friendListPanel;
    public OpenClosePanel _addFriendPanel;
    public OpenClosePanel _applyListPanel;
    public OpenClosePanel _blackListPanel;

    public UIButton _recentBtn;
    /// <summary>
    /// Hint markers; each is shown or hidden from the matching FriendShipMgr flag, never from local
    /// state.
    /// </summary>
    public GameObject _recentHitGo;
    public UIButton _friendBtn;
    public GameObject _friendHitGo;
    public UIButton _addFriendBtn;
    public UIButton _applyListBtn;
    public GameObject _applyHitGo;
    public UIButton _returnBtn;
    public UIButton _homeBtn;

    private void Awake()
    {
        // If any binding is missing, Awake returns before _selfOpenClose is set and before
        // BindEvent, so no button or manager event reaches this panel; UnBindEvent allows for the
        // null field.
        if (_recentContactPanel == null || _friendListPanel == null
            || _addFriendPanel == null || _applyListPanel == null
            || _blackListPanel == null || _recentBtn == null
            || _recentHitGo == null || _friendBtn == null
            || _friendHitGo == null || _addFriendBtn == null
            || _applyListBtn == null || _applyHitGo == null
            || _returnBtn == null || _homeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FriendshipPanel bind error");
            }
            return;
        }

        _selfOpenClose = GetComponent<OpenClosePanel>();
        BindEvent();
    }

    private void OnPanelStartOpen(object arg1)
    {
        // Sets the recent tab's toggle and then calls OnRecentBtnClick directly, so every opening
        // starts on the recent-contacts tab with the other sub-panels closed.
        _recentBtn.GetComponent<UIToggle>().value = true;
        OnRecentBtnClick();

        {
            // Markers are re-read from the manager at each opening, which covers changes made
            // while the panel was closed and the handlers ignored them.
            _recentHitGo.SetActive(Singleton<GameManager>.Instance.FriendShipMgr.IsShowRecentMsgHit);
            _friendHitGo.SetActive(Singleton<GameManager>.Instance.FriendShipMgr.IsShowFriendListHit);
            _applyHitGo.SetActive(Singleton<GameManager>.Instance.FriendShipMgr.IsShowApplyListHit);
        }
    }

    /// <summary>
    /// Registered as the close-start handler but does nothing.
    /// </summary>
    private void OnPanelStartClose()
    {
    }

    private void OnResViewPlayerInfo(long _playerID)
    {
        // Opens the player info panel only while this panel is open; the id is not passed on.
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.ViewPlayerInfoPanel);
        }
    }

    private void OnRefreshRelationship(RelationshipType type)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        // Friend and apply lists also refresh their hint markers; SearchList calls
        // OnSearchFriendResult instead of RefreshUI, and any other type is ignored.
        switch (type)
        {
            case RelationshipType.FriendsList:
                _friendListPanel.GetComponent<FriendListPanel>().RefreshUI();
                ShowFriendListHit();
                break;
            case RelationshipType.BlackList:
                _blackListPanel.GetComponent<FriendBlackListPanel>().RefreshUI();
                break;
            case RelationshipType.RecentContact:
                _recentContactPanel.GetComponent<RecentContactPanel>().RefreshUI();
                break;
            case RelationshipType.ApplyFriend:
                _applyListPanel.GetComponent<FriendApplyPanel>().RefreshUI();
                ShowApplyListHit();
                break;

            case RelationshipType.SearchList:
                _addFriendPanel.GetComponent<FriendSearchListPanel>().OnSearchFriendResult();
                break;
        }
    }

    private void ShowFriendListHit()
    {
        _friendHitGo.SetActive(Singleton<GameManager>.Instance.FriendShipMgr.IsShowFriendListHit);
    }

    private void ShowApplyListHit()
    {
        _applyHitGo.SetActive(Singleton<GameManager>.Instance.FriendShipMgr.IsShowApplyListHit);
    }

    /// <summary>
    /// Refreshes all five sub-panels in turn; each call repeats the open check inside
    /// OnRefreshRelationship.
    /// </summary>
    private void OnResRelationshipPlayerList()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        OnRefreshRelationship(RelationshipType.ApplyFriend);
        OnRefreshRelationship(RelationshipType.BlackList);
        OnRefreshRelationship(RelationshipType.FriendsList);
        OnRefreshRelationship(RelationshipType.RecentContact);
        OnRefreshRelationship(RelationshipType.SearchList);
    }

    /// <summary>
    /// The "request sent" tip is shown only while this panel is open.
    /// </summary>
    private void OnResApplyAddRelationshipPlayerResult()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        {
            // 申请已发送，等待审核
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159957));
        }
    }

    private void OnResRelationshipPlayerInfoChange(RelationshipType type, long playerId)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        // Same routing as OnRefreshRelationship, but the player id lets each sub-panel redraw just
        // that player's row; SearchList here calls RefreshUI rather than OnSearchFriendResult.
        switch (type)
        {
            case RelationshipType.FriendsList:
                _friendListPanel.GetComponent<FriendListPanel>().RefreshUI(playerId);
                ShowFriendListHit();
                break;
            case RelationshipType.BlackList:
                _blackListPanel.GetComponent<FriendBlackListPanel>().RefreshUI(playerId);
                break;
            case RelationshipType.RecentContact:
                _recentContactPanel.GetComponent<RecentContactPanel>().RefreshUI(playerId);
                break;
            case RelationshipType.ApplyFriend:
                _applyListPanel.GetComponent<FriendApplyPanel>().RefreshUI(playerId);
                ShowApplyListHit();
                break;

            case RelationshipType.SearchList:
                _addFriendPanel.GetComponent<FriendSearchListPanel>().RefreshUI(playerId);
                break;
        }
    }

    private void OnResError(int errorId)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        // The raw id is cast to MessageError; each known friend error shows its localized tip, and
        // an unrecognised code falls through to the empty else and shows nothing.
        MessageError error = (MessageError)errorId;
        if (error == MessageError.FRIEND_RELATIONTYPE_NOT_EXIST)
        {
            // 关系类型不存在
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159939));
        }

        else if (error == MessageError.FRIEND_PLAYER_IS_MYSELF)
        {
            // 您不能操作自己
            Singleton<AlertMgr>.Instance.OpenSimpleTips( LanUtil.GetLanStr(159941));
        }

        else if (error == MessageError.FRIEND_PLAYER_NOT_EXIST)
        {
            // 玩家不存在
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159942));
        }

        else if (error == MessageError.FRIEND_ALREADY_IN_BLACKLIST)
        {
            // 玩家已经在黑名单
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159943));
        }

        else if (error == MessageError.FRIEND_MAX_BLACKLIST)
        {
            // 黑名单个数已达上限
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159944));
        }

        else if (error == MessageError.FRIEND_ALREADY_IN_RECENTLIST)
        {
            // 玩家已经在最近联系人
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159945));
        }

        else if (error == MessageError.FRIEND_MAX_RECENTLIST)
        {
            // 最近联系人个数已达上限
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159946));
        }

        else if (error == MessageError.FRIEND_ALREADY_IN_FRIENDLIST)
        {
            // 玩家已经是好友
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159947));
        }

        else if (error == MessageError.FRIEND_MAX_FRIENDLIST)
        {
            // 好友已经达到上限
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159948));
        }

        else if (error == MessageError.FRIEND_MAX_APPLYLIST)
        {
            // 已达到上限好友请求队列
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159949));
        }

        else if (error == MessageError.FRIEND_ALREADY_IN_APPLYLIST)
        {
            // 玩家已经在申请队列
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159950));
        }

        else if (error == MessageError.FRIEND_PLAYERIDLIST_EMPTY)
        {
            // 玩家ID列表为空
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159951));
        }

        else if (error == MessageError.FRIEND_NOT_IN_APPLYLIST)
        {
            // 玩家不在申请队列
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159952));
        }

        else if (error == MessageError.FRIEND_NOT_IN_FRIENDLIST)
        {
            // 玩家不是好友
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159953));
        }

        else if (error == MessageError.FRIEND_ALREADY_SEND)
        {
            // 已经发送过体力包(每天发送一次即可)
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159954));
        }

        else if (error == MessageError.FRIEND_NO_GIFT_RECEIVE)
        {
            // 没有体力包可以领取
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159955));
        }

        else if (error == MessageError.FRIEND_MAX_DAILY_RECEIVE)
        {
            // 今天领取体力包已达上限
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159956));
        }

        else
        {

        }
    }

    /// <summary>
    /// Has no open check, so it switches the tabs to recent contacts even while the panel is
    /// closed.
    /// </summary>
    private void OnLunchChat()
    {
        _recentBtn.GetComponent<UIToggle>().value = true;
        OnRecentBtnClick();
    }

    private void OnGetReward(List<ItemInfo> rewardList)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        
        // The reward panel comes from UIManager; if it or its RewardPanel component is absent, the
        // rewards are not shown.
        OpenClosePanel panel = Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel);
        if (panel == null)
        {
            return;
        }
        RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
        if (rewardPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("RewardPanel is missing");
            }
            return;
        }

        // The panel is opened first, then filled with the reward list.
        panel.Open();
        rewardPanel.UpdateReward(rewardList);
    }

    private void OnSelectWhisperPlayerChat()
    {
        // When closed, it only asks the main scene to open this panel and returns;
        // OnPanelStartOpen selects the recent tab whenever the panel starts opening.
        if (!_selfOpenClose.IsOpened)
        {
            MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
            if (mainSceneUIManager != null)
            {
                mainSceneUIManager.OpenPanel(PanelType.FriendshipPanel);
            }

            return;
        }

        // When already open, it switches straight to the recent-contacts tab.
        _recentBtn.GetComponent<UIToggle>().value = true;
        OnRecentBtnClick();
    }

    private void OnHomeClick()
    {
        // Both the return and home buttons close this panel through the main scene's UI manager;
        // nothing happens if that manager instance is absent.
        MainSceneUIManager mainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIManager != null)
        {
            mainSceneUIManager.ClosePanel(PanelType.FriendshipPanel);
        }
    }

    private void OnRecentBtnClick()
    {
        // Only the recent tab also refreshes its list on click; the other tab handlers just open
        // their sub-panel.
        _recentContactPanel.Open();
        OnRefreshRelationship(RelationshipType.RecentContact);

        _friendListPanel.Close();
        _addFriendPanel.Close();
        _applyListPanel.Close();
        _blackListPanel.Close();
    }

    /// <summary>
    /// Each tab handler opens one sub-panel and closes the other four; the blacklist panel is
    /// closed by every tab but opened by none here.
    /// </summary>
    private void OnFriendBtnClick()
    {
        _friendListPanel.Open();

        _recentContactPanel.Close();
        _addFriendPanel.Close();
        _applyListPanel.Close();
        _blackListPanel.Close();
    }

    private void OnAddFrienClick()
    {
        _addFriendPanel.Open();

        _friendListPanel.Close();
        _recentContactPanel.Close();
        _applyListPanel.Close();
        _blackListPanel.Close();
    }

    private void OnApplyFrienClick()
    {
        _applyListPanel.Open();

        _addFriendPanel.Close();
        _friendListPanel.Close();
        _recentContactPanel.Close();
        _blackListPanel.Close();
    }

    private void OnNewRecentMsg()
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        // When the panel is closed the update is skipped, and OnPanelStartOpen resyncs the marker
        // on the next opening.
        _recentHitGo.SetActive(Singleton<GameManager>.Instance.FriendShipMgr.IsShowRecentMsgHit);
    }
    #region event
    /// <summary>
    /// Runs only after Awake has confirmed every binding, so the fields used here are set.
    /// </summary>
    private void BindEvent()
    {
        _selfOpenClose.OnOpenStartEvent += OnPanelStartOpen;
        _selfOpenClose.OnCloseStartEvent += OnPanelStartClose;

        EventDelegate.Add(_returnBtn.onClick, OnHomeClick);
        EventDelegate.Add(_homeBtn.onClick, OnHomeClick);
        EventDelegate.Add(_recentBtn.onClick, OnRecentBtnClick);
        EventDelegate.Add(_friendBtn.onClick, OnFriendBtnClick);
        EventDelegate.Add(_addFriendBtn.onClick, OnAddFrienClick);
        EventDelegate.Add(_applyListBtn.onClick, OnApplyFrienClick);

        Singleton<GameManager>.Instance.FriendShipMgr.OnRefreshRelationshipEvent += OnRefreshRelationship;
        Singleton<GameManager>.Instance.FriendShipMgr.OnResApplyAddRelationshipPlayerResultEvent += OnResApplyAddRelationshipPlayerResult;
        Singleton<GameManager>.Instance.FriendShipMgr.OnResRelationshipPlayerInfoChange += OnResRelationshipPlayerInfoChange;
        Singleton<GameManager>.Instance.FriendShipMgr.OnErrorMsgEvent += OnResError;
        Singleton<GameManager>.Instance.FriendShipMgr.OnLunchChatEvent += OnLunchChat;
        Singleton<GameManager>.Instance.FriendShipMgr.OnGetRewardEvent += OnGetReward;
        Singleton<GameManager>.Instance.FriendShipMgr.OnSelectWhisperPlayerChatEvent += OnSelectWhisperPlayerChat;

        Singleton<GameManager>.Instance.FriendShipMgr.OnNewRecentMsgEvnet += OnNewRecentMsg;
    }

    private void UnBindEvent()
    {
        // Null checks let this run after an early return in Awake, and when GameManager is already
        // gone at destruction.
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelStartOpen;
            _selfOpenClose.OnCloseStartEvent -= OnPanelStartClose;
        }
        if (Singleton<GameManager>.Instance != null)
        {
            Singleton<GameManager>.Instance.FriendShipMgr.OnRefreshRelationshipEvent -= OnRefreshRelationship;
            Singleton<GameManager>.Instance.FriendShipMgr.OnResApplyAddRelationshipPlayerResultEvent -= OnResApplyAddRelationshipPlayerResult;
            Singleton<GameManager>.Instance.FriendShipMgr.OnResRelationshipPlayerInfoChange -= OnResRelationshipPlayerInfoChange;
            Singleton<GameManager>.Instance.FriendShipMgr.OnErrorMsgEvent -= OnResError;
            Singleton<GameManager>.Instance.FriendShipMgr.OnLunchChatEvent -= OnLunchChat;
            Singleton<GameManager>.Instance.FriendShipMgr.OnGetRewardEvent -= OnGetReward;
            Singleton<GameManager>.Instance.FriendShipMgr.OnSelectWhisperPlayerChatEvent -= OnSelectWhisperPlayerChat;

            Singleton<GameManager>.Instance.FriendShipMgr.OnNewRecentMsgEvnet -= OnNewRecentMsg;
        }
    }
    #endregion

    private void OnDestroy()
    {
        // Removes the manager subscriptions so the singleton does not keep calling into a
        // destroyed panel.
        UnBindEvent();
    }
}
