/*
 * Shows one gang member's wish (GangPray): name, level, offline time, head, the wished item, and a
 * bar of items received against the maximum. UpdateGiveBtn asks GangWishMgr.CanGiven for the
 * viewer's give state and shows either the give button or the not-enough-item label. The detail
 * trigger requests member details and opens GangMemberDetailPanel at once when the cached data is
 * current. Otherwise it waits for the character-changed event for this player and opens the panel
 * then.
 */
using System.Text;
using UnityEngine;

public class GangMemberWishInfoPanel : MonoBehaviour
{
    public UILabel playerNameAndLevel;
    public UILabel notEnoughItem;
    public UILabel labelProgress;
    public UILabel awayTime;
    public UISlider progress;
    public UIButton giveBtn;
    public UIEventTrigger memberDetailBtn;
    public CharacterHeadIcon headIcon;
    public ItemIconInfo wishItemInfo;
    
    /// <summary>
    /// Stays 0 until SetGangMemberWishInfo runs; UpdateGiveBtn treats 0 as no member set.
    /// </summary>
    private long _playerId;
    
    public long PlayerId { get { return _playerId; } }

    private void Awake()
    {
        if (playerNameAndLevel == null
            || headIcon == null
            || giveBtn == null
            || wishItemInfo == null
            || labelProgress == null
            || progress == null
            || notEnoughItem == null
            || memberDetailBtn == null
            || awayTime == null)
        {
            if(Global.DEBUG)
                Debug.LogError("(GangMemberWishInfoPanel)Bind Error: bind objects can not be null.");
            return;
        }

        EventDelegate.Add(giveBtn.onClick, OnGiveClick);
        EventDelegate.Add(memberDetailBtn.onClick, OnMemberDetailClick);
    }

    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            // Removing a handler that was never added leaves a C# event unchanged, so this runs
            // without checking whether a detail click subscribed.
            gameMgr.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
        }
    }

    public void SetGangMemberWishInfo(GangWishMgr.GangPray gangPray)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        GangManager gangMgr = gameMgr.GangMgr;
        
        GangPrayInfo info = gangPray.Info;
        GangMemberInfo memInfo = gangMgr.GetGangMemberInfoByPlayerID(info.PlayerId);
        // Hidden first; UpdateGiveBtn at the end decides whether it shows.
        notEnoughItem.gameObject.SetActive(false);
        _playerId = info.PlayerId;

        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.Append(memInfo.Name);
        sb.Append("\n");
        sb.AppendFormat(LanUtil.GetLanStr(4646), memInfo.Level);
        playerNameAndLevel.text = sb.ToString();
        awayTime.text = GangJoinMgr.GetGangOffLineTime(memInfo.OfflineTime);

        headIcon.UpdateHead(memInfo.Character, memInfo.StageLevel, memInfo.GrowthLevel);
        
        wishItemInfo.SetItem(gangPray.ItemId);
        
        GangWishMgr gangWishMgr = gameMgr.GangWishMgr;
        if(labelProgress != null)
            labelProgress.text = string.Format(LanUtil.GetLanStr(1004),gangPray.ItemCount, gangPray.MaxItemCount);
        if(progress != null)
            progress.value = gangPray.MaxItemCount == 0 ? 0 : (float)gangPray.ItemCount / gangPray.MaxItemCount;
        UpdateGiveBtn();
    }

    public void UpdateGiveBtn()
    {
        // Public, so the give state can be refreshed without refilling the card; a card that was
        // never filled keeps its label and button as they are.
        if(_playerId == 0)
            return;
        
        GangWishMgr.GivenState state = Singleton<GameManager>.Instance.GangWishMgr.CanGiven(_playerId);
        // Any state other than HasNoItem and Success hides both the label and the button.
        notEnoughItem.gameObject.SetActive(state == GangWishMgr.GivenState.HasNoItem);
        giveBtn.gameObject.SetActive(state == GangWishMgr.GivenState.Success);
    }
    
    // 点赠送
    private void OnGiveClick()
    {
        // The card is not refreshed here; the button stays as it is until UpdateGiveBtn runs
        // again.
        Singleton<GameManager>.Instance.GangWishMgr.GivePrayItem(_playerId);
    }

    private void OnMemberDetailClick()
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;

        // 请求番队成员装备详情
        gangMgr.GetGangMemberDetailInfo(_playerId);

        // Checked right after the request is sent. When it is false, the detail panel opens only
        // from OnGangMemberCharactersInfoChanged, once data for this id arrives.
        bool hasInfo = gangMgr.IsNewestGangMemberCharacterInfos(_playerId);
        if (hasInfo)
        {
            var uiMgr = Singleton<UIManager>.Instance;
            uiMgr.OpenPanel(PanelType.GangMemberDetailPanel, false, _playerId, null);
        }
        else
        {
            // A click without current data keeps a single subscription; the handler removes it
            // on the matching event.
            Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;
            Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent += OnGangMemberCharactersInfoChanged;
        }
    }

    //成员阵容变更刷新消息
    private void OnGangMemberCharactersInfoChanged(long playerId)
    {
        // A hidden card, or an event for another member, keeps the subscription waiting instead of
        // consuming it.
        if (!gameObject.activeInHierarchy || _playerId != playerId)
        {
            return;
        }

        Singleton<GameManager>.Instance.GangMgr.OnGangMemberCharactersInfoChangedEvent -= OnGangMemberCharactersInfoChanged;

        var uiMgr = Singleton<UIManager>.Instance;
        uiMgr.OpenPanel(PanelType.GangMemberDetailPanel, false, _playerId, null);
    }
}
