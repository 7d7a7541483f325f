/*
 * Shows one gang member's details for a player id passed in when the panel opens. It fills labels
 * from the gang manager's member info, shows the kick button only to the captain viewing someone
 * else, and sets the chat, friend and blacklist buttons from the relationship lists. Character
 * entries are reused: the template is the first entry and clones are added as needed, with extras
 * hidden. Kicking and blacklisting go through a yes/no dialog, and a kick result always closes the
 * panel. Member-info and relationship events refresh the view only while it is open.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 角斗场成员详细信息
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangMemberDetailPanel : MonoBehaviour
{
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public UIButton closeBtn;

    /// <summary>
    /// 踢出按钮
    /// </summary>
    public UIButton kickBtn;

    /// <summary>
    /// 聊天按钮
    /// </summary>
    public UIButton chatBtn;

    /// <summary>
    /// 加好友按钮
    /// </summary>
    public UIButton addFriendBtn;

    /// <summary>
    /// 拉黑按钮
    /// </summary>
    public UIButton addBlackBtn;

    /// <summary>
    /// 黑名单文本
    /// </summary>
    public GameObject blackObj;

    /// <summary>
    /// 玩家昵称
    /// </summary>
    public UILabel playerName;

    /// <summary>
    /// 玩家等级
    /// </summary>
    public UILabel playerLevel;

    /// <summary>
    /// 玩家总的战力
    /// </summary>
    public UILabel totalFightPower;

    /// <summary>
    /// 玩家VIP等级
    /// </summary>
    public UILabel vipLevel;

    /// <summary>
    /// 帮派贡献
    /// </summary>
    public UILabel totalActivePoints;

    /// <summary>
    /// 参加活动次数
    /// </summary>
    public UILabel joinActivityTimes;

    /// <summary>
    /// 帮派建设点
    /// </summary>
    public UILabel gangBuildPointLab;

    /// <summary>
    /// 帮派经验
    /// </summary>
    public UILabel gangExpLab;

    /// <summary>
    /// idol表格
    /// </summary>
    public UIGrid grid;

    /// <summary>
    /// 滚动条
    /// </summary>
    public UIScrollView scrollView;

    /// <summary>
    /// 模板
    /// </summary>
    public CharacterBriefInfo template_characterInfo;

    /// <summary>
    /// 聊天踢出按钮
    /// </summary>
    public UIGrid kickChatBtnGrid;

    /// <summary>
    /// 该面板开关控制器
    /// </summary>
    private OpenClosePanel _selfOpenClosePanel;

    /// <summary>
    /// 玩家的id
    /// </summary>
    private long _playerId;

    /// <summary>
    /// 当前的面板上的列表
    /// </summary>
    private List<CharacterBriefInfo> listOnPanel = new List<CharacterBriefInfo>();

    /// <summary>
    /// 玩家名称
    /// </summary>
    private string _playerName = string.Empty;

    /// <summary>
    /// 玩家是否在线
    /// </summary>
    private bool _isOnline = true;

    /// <summary>
    /// If a checked binding is missing, Awake returns before subscribing any events or wiring any
    /// buttons.
    /// </summary>
    private void Awake()
    {
        // 绑定
        if (closeBtn == null ||
            kickBtn == null ||
            chatBtn == null ||
            playerName == null ||
            playerLevel == null ||
            totalFightPower == null ||
            vipLevel == null ||
            totalActivePoints == null ||
            joinActivityTimes == null ||
            grid == null ||
            scrollView == null ||
            template_characterInfo == null ||
            gangBuildPointLab == null ||
            gangExpLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        // The opening parameter carries the member's player id; see OnStartOpenPanel.
        _selfOpenClosePanel.OnOpenStartEvent += OnStartOpenPanel;

        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        // Kick results close the panel; member-info changes redraw it only for the member shown.
        gangMgr.OnKickPlayerResultEvent += OnKickPlayerResult;
        gangMgr.OnSingleGangMemberInfoChangeEvent += OnSingleGangMemberInfoChange;

        // Each button goes to its own handler; kick and blacklist ask for confirmation first.
        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
        EventDelegate.Add(kickBtn.onClick, OnKickClick);
        EventDelegate.Add(chatBtn.onClick, OnChatClick);
        EventDelegate.Add(addFriendBtn.onClick, OnAddFriendClick);
        EventDelegate.Add(addBlackBtn.onClick, OnBlackClick);
        // The template is the first pooled entry, so the first character reuses it and clones are
        // appended after it.
        listOnPanel.Add(template_characterInfo);

        FriendShipMgr friendship = Singleton<GameManager>.Instance.FriendShipMgr;
        // Relationship events only refresh the chat, friend and blacklist buttons, not the member
        // data.
        friendship.OnFriendshipChange += OnRelationshipListRefresh;
        friendship.OnAddRelationshipEvent += OnAddRelationship;
        friendship.OnRemoveRelationshipEvent += OnRemoveRelationship;
    }

    /// <summary>
    /// 析构
    /// </summary>
    private void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnStartOpenPanel;
        }

        // Unsubscribing from the gang and friendship managers is skipped when the GameManager
        // instance is null.
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (null != gameManager)
        {
            gameManager.GangMgr.OnKickPlayerResultEvent -= OnKickPlayerResult;
            gameManager.GangMgr.OnSingleGangMemberInfoChangeEvent -= OnSingleGangMemberInfoChange;

            FriendShipMgr friendship = gameManager.FriendShipMgr;
            friendship.OnFriendshipChange -= OnRelationshipListRefresh;
            friendship.OnAddRelationshipEvent -= OnAddRelationship;
            friendship.OnRemoveRelationshipEvent -= OnRemoveRelationship;
        }
    }

    /// <summary>
    /// 当面板开始打开时
    /// </summary>
    /// <param name="param"></param>
    private void OnStartOpenPanel(System.Object param)
    {
        // The parameter must be a boxed long; unboxing throws InvalidCastException for any other
        // boxed type and NullReferenceException for null.
        _playerId = (long)param;
        // The id must be stored before this call, because every lookup below uses _playerId.
        UpdateMemberDetailInfo();
    }

    /// <summary>
    /// 在关闭按钮被单击时
    /// </summary>
    private void OnCloseClick()
    {
        // Closing goes through OpenClosePanel, as for every other way this panel closes.
        _selfOpenClosePanel.ClosePanel();
    }

    /// <summary>
    /// 当聊天按钮被点击时
    /// </summary>
    private void OnChatClick()
    {

    }

    /// <summary>
    /// 当踢出按钮被点击时
    /// </summary>
    private void OnKickClick()
    {
        // The dialog text includes the name cached by UpdateMemberDetailInfo; KickPlayer receives
        // the user's choice.
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(4668), _playerName), KickPlayer);
    }

    /// <summary>
    /// 确定踢人
    /// </summary>
    /// <param name="yesOrNo"></param>
    private void KickPlayer(bool yesOrNo)
    {
        // A kick request is sent for the shown member only when the user confirmed.
        if (yesOrNo)
        {
            Singleton<GameManager>.Instance.GangMgr.KickOutMember(_playerId);
        }
    }

    #region MsgHandle

    /// <summary>
    /// 踢出某人操作返回
    /// </summary>
    /// <param name="result"></param>
    private void OnKickPlayerResult(GangOperationResult result)
    {
        // Success, NoLimit and PlayerNotExist each show their own tip; any other result shows
        // none.
        switch (result)
        {
            case GangOperationResult.Success:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
                break;
            case GangOperationResult.NoLimit:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4603));
                break;
            case GangOperationResult.PlayerNotExist:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4604));
                break;
            default:
                break;
        }
        // The panel closes after every kick result, including results without a tip.
        _selfOpenClosePanel.ClosePanel();
    }

    /// <summary>
    /// 响应成员信息改变
    /// </summary>
    /// <param name="memberInfo"></param>
    private void OnSingleGangMemberInfoChange(GangMemberInfo memberInfo)
    {
        // Changes to other members, or any change while the panel is closed, are ignored.
        if (!_selfOpenClosePanel.IsOpened || _playerId != memberInfo.PlayerId)
        {
            return;
        }
        UpdateMemberDetailInfo();
    }
    #endregion

    /// <summary>
    /// 更新成员详细信息
    /// </summary>
    private void UpdateMemberDetailInfo()
    {
        // Member info is looked up by the stored player id and its fields are read directly.
        GangMemberInfo memberInfo
            = Singleton<GameManager>.Instance.GangMgr.GetGangMemberInfoByPlayerID(_playerId);

        // The name is cached for the kick and blacklist dialogs.
        _playerName = memberInfo.Name;
        playerName.text = _playerName;
        playerLevel.text = string.Format(LanUtil.GetLanStr(4647), memberInfo.Level);
        totalFightPower.text = memberInfo.FightPower.ToString();
        // The VIP label uses the same format string id as the level label.
        vipLevel.text = string.Format(LanUtil.GetLanStr(4647), memberInfo.Vip);
        totalActivePoints.text = memberInfo.TotalActive.ToString();
        joinActivityTimes.text = memberInfo.ActiviyTimes.ToString();
        gangBuildPointLab.text = memberInfo.GangBuildPoint.ToString();
        gangExpLab.text = memberInfo.GangExp.ToString();
        // Only an OfflineTime of -1 counts as online. This must be set before UpdateTitle, which
        // reads it to enable or disable chat.
        _isOnline = memberInfo.OfflineTime == -1L ? true : false;
        UpdateTitle();
        UpdateCharacterList(memberInfo.GetCharacters());
    }

    /// <summary>
    /// 更新踢出按钮及关系按钮状态
    /// </summary>
    private void UpdateTitle()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        long mainPlayerId = gameManager.MainPlayer.PlayerInfo.PlayerId;
        // Kick is shown only when the local player is captain and is not viewing their own entry.
        if (gameManager.GangMgr.SelfIsCaptain() && _playerId != mainPlayerId)
        {
            kickBtn.gameObject.SetActive(true);
        }
        else
        {
            kickBtn.gameObject.SetActive(false);
        }

        // The relationship buttons are refreshed each time the title is updated.
        UpdateFriendRelationshipBtnState();
    }
    /// <summary>
    /// 更新成员的英雄列表
    /// </summary>
    /// <param name="list"></param>
    private void UpdateCharacterList(List<CharacterSyncInfo> list)
    {
        // i is declared outside the loop so that afterwards it equals list.Count, the first entry
        // that is not needed.
        int i = 0;
        
        CharacterBriefInfo characterBriefInfo;
        for (; i < list.Count; i++)
        {
            CharacterSyncInfo csi = list[i];
            // Existing entries are reused by index, and new clones are created only beyond the
            // current pool size.
            if (i < listOnPanel.Count)
            {
                characterBriefInfo = listOnPanel[i];
            }
            else
            {
                // Clones are parented to the grid and take the template's local scale.
                characterBriefInfo = Instantiate(template_characterInfo) as CharacterBriefInfo;
                characterBriefInfo.transform.parent = grid.transform;
                characterBriefInfo.transform.localScale = template_characterInfo.transform.localScale;
                this.listOnPanel.Add(characterBriefInfo);
            }

            // Entries are activated again because an earlier call may have hidden them.
            characterBriefInfo.gameObject.SetActive(true);
            characterBriefInfo.Init(csi.CharacterId, csi.Fighting, csi.StageLevel, csi.GrowthLevel);
        }
        // Leftover entries are hidden, not destroyed; if the previous member had 5 characters and
        // this one has 3, entries 3 and 4 are hidden.
        if (i < this.listOnPanel.Count)
        {
            for (int j = i; j < this.listOnPanel.Count; j++)
            {
                this.listOnPanel[j].gameObject.SetActive(false);
            }
        }
        // The grid is repositioned after the activation changes, then the scroll view returns to
        // its start.
        grid.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// 在拉黑按钮点击时
    /// </summary>
    private void OnBlackClick()
    {
        FriendShipMgr friendship = Singleton<GameManager>.Instance.FriendShipMgr;
        // A friend gets a different confirmation text, but both dialogs lead to ConfirmAddBlack.
        bool isInFriend = friendship.IsInRelationshipList(RelationshipType.FriendsList, _playerId);
        if (!isInFriend)
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(string.Format(LanUtil.GetLanStr(5007), _playerName), ConfirmAddBlack);
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129367), ConfirmAddBlack);
        }
    }

    /// <summary>
    /// 确认加入黑名单
    /// </summary>
    /// <param name="yesOrNo">是否点击了确认按钮</param>
    private void ConfirmAddBlack(bool yesOrNo)
    {
        if (yesOrNo)
        {
            FriendShipMgr friendship = Singleton<GameManager>.Instance.FriendShipMgr;
            // The result is checked right away. ExceedMaxCount and AlreadyExist show tips and
            // other failures show nothing; button states are refreshed by the relationship event
            // handlers, not here.
            AddRelationshipResult result = friendship.AddRelationshipPlayer(RelationshipType.BlackList, _playerId);
            if (AddRelationshipResult.Success != result)
            {
                AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
                if (AddRelationshipResult.ExceedMaxCount == result)
                {
                    alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5049));
                }
                else if (AddRelationshipResult.AlreadyExist == result)
                {
                    alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5050));
                }
            }
        }
    }

    /// <summary>
    /// 在添加好友按钮点击时
    /// </summary>
    private void OnAddFriendClick()
    {
        FriendShipMgr friendship = Singleton<GameManager>.Instance.FriendShipMgr;
        // A blacklisted player cannot be added as a friend, so a tip is shown and no request is
        // made.
        if (friendship.IsInRelationshipList(RelationshipType.BlackList, _playerId))
        {
            // Tips: 好友在黑名单不能申请
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(129362));
            return;
        }
        // Of the failed results, only ExceedMaxCount shows a tip.
        AddRelationshipResult result = friendship.AddRelationshipPlayer(RelationshipType.FriendsList, _playerId);
        if (AddRelationshipResult.Success != result)
        {
            AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
            if (AddRelationshipResult.ExceedMaxCount == result)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(129366));
            }
        }
    }

    /// <summary>
    /// 当好友列表变化
    /// </summary>
    private void OnRelationshipListRefresh()
    {
        // A closed panel ignores list refreshes; the buttons are set again through UpdateTitle on
        // the next opening.
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        UpdateFriendRelationshipBtnState();
    }

    /// <summary>
    /// 添加关系
    /// </summary>
    /// <param name="type"></param>
    /// <param name="result"></param>
    private void OnAddRelationship(RelationshipType type, AddRelationshipResult result)
    {
        // Only successful additions refresh the buttons, whatever the relationship type.
        if (!_selfOpenClosePanel.IsOpened || AddRelationshipResult.Success != result)
        {
            return;
        }
        UpdateFriendRelationshipBtnState();
    }

    /// <summary>
    /// 移除关系
    /// </summary>
    /// <param name="type"></param>
    /// <param name="result"></param>
    private void OnRemoveRelationship(RelationshipType type, RemoveRelationshipResult result)
    {
        // Only successful removals refresh the buttons, whatever the relationship type.
        if (!_selfOpenClosePanel.IsOpened || RemoveRelationshipResult.Success != result)
        {
            return;
        }
        UpdateFriendRelationshipBtnState();
    }

    /// <summary>
    /// 更新友好相关按钮的状态
    /// </summary>
    private void UpdateFriendRelationshipBtnState()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        FriendShipMgr friendship = gameManager.FriendShipMgr;
        // The branches below cover four cases: self, stranger, blacklisted and friend. Blacklist
        // is checked before friend, so a player on both lists is shown as blacklisted.
        bool isIntheBlackList = friendship.IsInRelationshipList(RelationshipType.BlackList, _playerId);
        bool isInFriend = friendship.IsInRelationshipList(RelationshipType.FriendsList, _playerId);
        bool isMySelf = _playerId == Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        if (isMySelf)
        {
            // On the player's own entry, chat stays visible but disabled, and the friend,
            // blacklist and blacklisted marker are hidden.
            chatBtn.gameObject.SetActive(true);
            chatBtn.isEnabled = false;
            addBlackBtn.gameObject.SetActive(false);
            addFriendBtn.gameObject.SetActive(false);
            blackObj.gameObject.SetActive(false);
        }
        else if (!isIntheBlackList && !isInFriend)
        {
            // 陌生人
            long mainId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;

            chatBtn.gameObject.SetActive(true);
            // For a stranger, chat is enabled only while the member is online.
            chatBtn.isEnabled = _isOnline && _playerId != mainId;
            addBlackBtn.gameObject.SetActive(true);
            addFriendBtn.gameObject.SetActive(true);
            blackObj.gameObject.SetActive(false);
        }
        else if (isIntheBlackList)
        {
            // 黑名单
            chatBtn.gameObject.SetActive(false);
            // For a blacklisted player the blacklisted marker replaces the chat, friend and
            // blacklist buttons.
            addBlackBtn.gameObject.SetActive(false);
            addFriendBtn.gameObject.SetActive(false);
            blackObj.gameObject.SetActive(true);
        }
        else
        {
            // 好友
            chatBtn.gameObject.SetActive(true);
            // A friend can be chatted with only while online; the add-friend button is hidden.
            chatBtn.isEnabled = _isOnline;
            addBlackBtn.gameObject.SetActive(true);
            addFriendBtn.gameObject.SetActive(false);
            blackObj.gameObject.SetActive(false);
        }

        // The button grid is laid out again because the active buttons changed.
        kickChatBtnGrid.Reposition();
    }
}
