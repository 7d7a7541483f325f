/*
 * Shows the player's gang wish: their own wished item with progress, a countdown, the reward and
 * publish buttons, and a scrolling list of other members' wishes. Awake hooks up the buttons and
 * subscribes to GangWishMgr and ItemMgr events, and OnDestroy removes the same handlers. Nearly
 * every handler returns early unless the OpenClosePanel reports IsOpened, so opening the panel
 * triggers a full UpdatePanel and later events only refresh it while it is open. Member rows are
 * pooled by UIWrapContent: _memberWishList mirrors its item list, so wrapIndex picks a row
 * component and realIndex picks an entry of MemberPrayInfoList.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class GangWishPanel : MonoBehaviour 
{
    public UIButton closeBtn;
    public UIButton issueBtn;
    public UIButton rewardBtn;
    public UILabel timeLebal;
    public UILabel rewardedHint;
    public UILabel labelProgress;
    public UISprite progress;
    public UIWrapContent memberContent;
    public ItemIconInfo selfWishItemInfo;
    public GameObject selfWishInfo;
    public GameObject noMan;
    public UILabel labelRewarded;
    
    /// <summary>
    /// The sibling OpenClosePanel, guaranteed by RequireComponent; its IsOpened flag gates the
    /// refresh handlers below.
    /// </summary>
    private OpenClosePanel _selfOpenClosePanel = default(OpenClosePanel);
    /// <summary>
    /// Row components in the same order as memberContent's pooled items, so a wrapIndex from
    /// onInitializeItem indexes straight into this list; rebuilt by OnInitMemberItemList and
    /// extended by OnAddMemberItem.
    /// </summary>
    private System.Collections.Generic.List<GangMemberWishInfoPanel> _memberWishList 
        = new System.Collections.Generic.List<GangMemberWishInfoPanel>();

    void Awake()
    {
        // Missing bindings are only logged, and only in debug builds; Awake carries on either way.
        if(closeBtn == null || issueBtn == null || rewardBtn == null || timeLebal == null || 
            rewardedHint == null || labelProgress == null || progress == null || 
            memberContent == null || selfWishItemInfo == null || selfWishInfo == null || 
            noMan == null || labelRewarded == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("GangWishPanel component not bind!");
            }
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        // Events that arrive while the panel is closed are dropped, so each opening has to rebuild
        // the whole view.
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        EventDelegate.Add(closeBtn.onClick, OnCloseBtnClick);
        EventDelegate.Add(issueBtn.onClick, OnIssueBtnClick);
        EventDelegate.Add(rewardBtn.onClick, OnRewardBtnClick);

        GameManager gm = Singleton<GameManager>.Instance;
        GangWishMgr wishMgr = gm.GangWishMgr;
        wishMgr.TickEvent += WishTimeTick;
        wishMgr.InitEvent += UpdatePanel;
        wishMgr.PublishStateChangedEvent += OnPublishStateChanged;
        wishMgr.OnGivePrayItemEvent += OnGivePrayItem;
        wishMgr.PrayListChangedEvent += OnPrayListChanged;
        gm.ItemMgr.OnItemInfoChangedEvent += UpdateGivenBtn;

        // initialize member wish
        memberContent.onInitializeItem += OnInitMemberItem;
        memberContent.OnInitItemList += OnInitMemberItemList;
        memberContent.OnAddItemEvent += OnAddMemberItem;
    }

    private void OnDestroy()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        // The null check covers the GameManager singleton already being gone when this object is
        // destroyed.
        if(gm != null)
        {
            gm.GangWishMgr.TickEvent -= WishTimeTick;
            gm.GangWishMgr.InitEvent -= UpdatePanel;
            gm.GangWishMgr.PublishStateChangedEvent -= OnPublishStateChanged;
            gm.GangWishMgr.OnGivePrayItemEvent -= OnGivePrayItem;
            gm.GangWishMgr.PrayListChangedEvent -= OnPrayListChanged;
            gm.ItemMgr.OnItemInfoChangedEvent -= UpdateGivenBtn;
        }
        if(memberContent != null)
        {
            memberContent.onInitializeItem -= OnInitMemberItem;
            memberContent.OnInitItemList -= OnInitMemberItemList;
            memberContent.OnAddItemEvent -= OnAddMemberItem;
        }
        if(_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }
    }

    private void OnPanelOpenStart(object param)
    {
        UpdatePanel();
    }

    /// <summary>
    /// A failed give shows an alert; a successful one refreshes only the row whose PlayerId
    /// matches, and nothing changes if that member has no pooled row.
    /// </summary>
    private void OnGivePrayItem(long playerId, bool isSuccess)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }

        if(!isSuccess)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101600), LanUtil.GetLanStr(2109));
        }
        else
        {
            GangMemberWishInfoPanel memberWish = GetGangMemberWish(playerId);
            if(memberWish != null)
            {
                memberWish.UpdateGiveBtn();
            }
        }
    }

    /// <summary>
    /// Any inventory change can alter whether an item can be given, so every pooled row recomputes
    /// its give button rather than only the affected one.
    /// </summary>
    private void UpdateGivenBtn(ItemInfo itemInfo, int count)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        for(int i=0; i<_memberWishList.Count; i++)
        {
            _memberWishList[i].UpdateGiveBtn();
        }
    }

    private void OnPrayListChanged()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        UpdatePanel();
    }

    /// <summary>
    /// wrapIndex picks the pooled row and realIndex the data entry, so a row at wrapIndex 2 may be
    /// asked to show entry 12 after scrolling.
    /// </summary>
    private void OnInitMemberItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        var info = Singleton<GameManager>.Instance.GangWishMgr.MemberPrayInfoList;
        _memberWishList[wrapIndex].SetGangMemberWishInfo(info[realIndex]);
    }

    /// <summary>
    /// Searches only the pooled rows, so a member scrolled out of view returns null and logs a
    /// warning in debug builds.
    /// </summary>
    private GangMemberWishInfoPanel GetGangMemberWish(long playerId)
    {
        for(int i=0; i<_memberWishList.Count; i++)
        {
            var memberWish = _memberWishList[i];
            if(memberWish.PlayerId == playerId)
            {
                return memberWish;
            }
        }
        if(Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find GangMemberWishInfoPanel:{0}", playerId));
        }
        return null;
    }

    /// <summary>
    /// Replaces the mirror list whenever the wrap content rebuilds its items, keeping list
    /// positions aligned with wrapIndex.
    /// </summary>
    private void OnInitMemberItemList()
    {
        _memberWishList.Clear();
        var itemList = memberContent.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            var item = itemList[i];
            var comp = item.GetComponent<GangMemberWishInfoPanel>();
            _memberWishList.Add(comp);
        }
    }

    private void OnAddMemberItem(Transform item)
    {
        var comp = item.GetComponent<GangMemberWishInfoPanel>();
        _memberWishList.Add(comp);
    }

    /// <summary>
    /// When the entry count is unchanged, MaxIndex already matches, so ForceUpdateItemList rebinds
    /// the rows instead; otherwise MaxIndex is set to count minus one, for example 4 entries give
    /// 3.
    /// </summary>
    private void UpdateMemberWishInfo()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        var info = Singleton<GameManager>.Instance.GangWishMgr.MemberPrayInfoList;
        if(memberContent.MaxIndex == (info.Count-1))
        {
            memberContent.ForceUpdateItemList();
        }
        else
        {
            memberContent.MaxIndex = info.Count - 1;
        }
    }

    private void UpdateSelfWishInfo()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        GangWishMgr wishMgr = gm.GangWishMgr;
        // The own-wish block appears whenever CanPublish(0) reports anything other than Success,
        // and is hidden while publishing is possible.
        if (wishMgr.CanPublish(0) != GangWishMgr.PublishState.Success)
        {
            selfWishInfo.SetActive(true);
            GangWishMgr.GangPray pray = wishMgr.SelfPray;
            // init info
            selfWishItemInfo.SetItem(pray.ItemId, null, 0);
            if (labelProgress != null)
            {
                labelProgress.text = string.Format(LanUtil.GetLanStr(1004), pray.ItemCount, pray.MaxItemCount);
            }
            if (progress != null)
            {
                // Fill is ItemCount over MaxItemCount, for example 3 of 10 gives 0.3; a zero
                // maximum gives 0 instead of dividing by zero.
                progress.fillAmount = (pray.MaxItemCount) == 0f ? 0f : (float)pray.ItemCount / pray.MaxItemCount;
            }
        }
        else
        {
            selfWishInfo.SetActive(false);
        }
    }

    private void UpdatePanel()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        GameManager gm = Singleton<GameManager>.Instance;
        GangWishMgr wishMgr = gm.GangWishMgr;
        // The empty-state object shows while GangWishMgr has no wish.
        noMan.SetActive(!wishMgr.IsWish);
        
        bool canReward = wishMgr.CanGetReward();
        rewardBtn.gameObject.SetActive(canReward);

        // The issue button and the rewarded hint are opposites, both driven by whether publishing
        // currently succeeds.
        bool canPublish = wishMgr.CanPublish(0) == GangWishMgr.PublishState.Success;
        rewardedHint.gameObject.SetActive(!canPublish);
        issueBtn.gameObject.SetActive(canPublish);
        labelRewarded.gameObject.SetActive(wishMgr.IsGettedReward);

        UpdateSelfWishInfo();
        UpdateMemberWishInfo();
    }

    /// <summary>
    /// After the refresh the countdown is rewritten; once OverTimeLeft is zero or below,
    /// WishTimeOut shows a zero time and refreshes the panel a second time.
    /// </summary>
    private void OnPublishStateChanged()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        UpdatePanel();
        GameManager gm = Singleton<GameManager>.Instance;
        GangWishMgr wishMgr = gm.GangWishMgr;
        if (wishMgr.SelfPray.OverTimeLeft > 0)
        {
            GangWishMgr.GangPray pray = wishMgr.SelfPray;
            timeLebal.text = string.Format(LanUtil.GetLanStr(4011), pray.OverTimeLeft.TimeToString2());
        }
        else
        {
            WishTimeOut();
        }
    }

    private void OnCloseBtnClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }

    private void OnIssueBtnClick()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.GangWishPublishPanel, false, null, null);
    }

    /// <summary>
    /// The confirmation text is built from the current wish's item name and count; the request is
    /// sent only if the player confirms, through RewardWishItem.
    /// </summary>
    private void OnRewardBtnClick()
    {
        var pray = Singleton<GameManager>.Instance.GangWishMgr.SelfPray;
        int itemCount = pray.ItemCount;
        int itemId = pray.ItemId;
        var config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        string itemName = LanUtil.GetLanStr(config.ItemName);
        string str = string.Format(LanUtil.GetLanStr(101594), itemName, itemCount);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(str, RewardWishItem, null, null, true);
    }

    /// <summary>
    /// Only updates the label while time remains; the zero display comes from OnPublishStateChanged
    /// through WishTimeOut, not from here.
    /// </summary>
    private void WishTimeTick()
    {
        if (!_selfOpenClosePanel.IsOpened)
        {
            return;
        }
        GameManager gm = Singleton<GameManager>.Instance;
        GangWishMgr wishMgr = gm.GangWishMgr;
        if (wishMgr.SelfPray.OverTimeLeft > 0)
        {
            GangWishMgr.GangPray pray = wishMgr.SelfPray;
            timeLebal.text = string.Format(LanUtil.GetLanStr(4011), pray.OverTimeLeft.TimeToString2());
        }
    }

    private void WishTimeOut()
    {
        timeLebal.text = string.Format(LanUtil.GetLanStr(4011), 0f.TimeToString2());
        UpdatePanel();
    }

    /// <summary>
    /// sendMsg carries the player's answer to the confirmation dialog.
    /// </summary>
    private void RewardWishItem(bool sendMsg)
    {
        if(sendMsg)
        {
            Singleton<GameManager>.Instance.GangWishMgr.RewardItem();
        }
    }
}
