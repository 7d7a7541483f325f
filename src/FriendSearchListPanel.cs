/*
 * Drives a friend-search panel that sends a name search, a one-key apply request and a refresh
 * request to FriendShipMgr, and shows cooldowns on the apply and refresh buttons. Awake checks the
 * serialized references, caches the OpenClosePanel and calls BindEvent, which hooks the button
 * clicks, the panel's open and close events and the manager's search-result and cooldown events.
 * When the panel starts opening, both cooldown labels and the result list are redrawn. Later
 * manager events redraw only while the panel reports IsOpened. OnDestroy detaches everything
 * through UnBindEvent.
 */
using DG.Tweening;
using UnityEngine;
public class FriendSearchListPanel : FriendshipWapContentComponent
{
    public UILabel _searchLabel;
    public UIButton _searchBtn;
    public UIButton _oneKeyApplyBtn;
    
    public UILabel _onKeyApplyLbl;
    public UIButton _refreshBtn;
    public UILabel _refreshLbl;

    /// <summary>
    /// If any of the six references is missing, this returns before _selfOpenClose is cached and
    /// before BindEvent runs, so the panel reacts to nothing and UnBindEvent later skips the open
    /// and close handlers.
    /// </summary>
    void Awake()
    {
        if (this._searchLabel == null || this._searchBtn == null || this._oneKeyApplyBtn == null
            || this._onKeyApplyLbl == null || this._refreshBtn == null || this._refreshLbl == null )
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FriendSearchListPanel bind error");
            }
            return;
        }
        // Must be cached before BindEvent, which subscribes to this component's open and close
        // events.
        this._selfOpenClose = base.GetComponent<OpenClosePanel>();
        this.BindEvent();
    }

    /// <summary>
    /// Brings both cooldown buttons and the results up to date when opening begins, since events
    /// that arrived while closed were ignored. Each call returns early unless _selfOpenClose
    /// reports IsOpened.
    /// </summary>
    private void OnPanelStartOpen(object arg1)
    {
        this.OnLockBtnCDEvent(LockBtnType.OneKeyApply);
        this.OnLockBtnCDEvent(LockBtnType.SearchListChange);
        this.OnSearchFriendResult();
    }

    private void OnPanelStartClose()
    {
    }

    /// <summary>
    /// Manager callback and open-time refresh share this path. The IsOpened guard keeps a hidden
    /// panel from rebuilding its lists.
    /// </summary>
    public void OnSearchFriendResult()
    {
        if (!this._selfOpenClose.IsOpened)
        {
            return;
        }
        this.UpdateLists();
    }


    /// <summary>
    /// Empty text shows a tip instead of sending a request. Any non-empty text is sent unchanged,
    /// without trimming.
    /// </summary>
    private void OnSerachClick()
    {
        string content = this._searchLabel.text;
        if (string.IsNullOrEmpty(content))
        {
            string title = LanUtil.GetLanStr(159958);

            Singleton<AlertMgr>.Instance.OpenSimpleTips(title, null);
        }
        else
        {
            Singleton<GameManager>.Instance.FriendShipMgr.ReqSearchPlayerByNameMessage(content);
            
        }
    }

    /// <summary>
    /// The result only chooses a tip. Results other than NoPlayer and MaxFriendCount show nothing
    /// here.
    /// </summary>
    private void OnOneKeyApplyClick()
    {
        RelationshipCheckReslut result = Singleton<GameManager>.Instance.FriendShipMgr.ReqAddAllFriendsMessage();
        if (result == RelationshipCheckReslut.NoPlayer)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159951), null);
        }
        else if (result == RelationshipCheckReslut.MaxFriendCount)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159948), null);
        }
    }

    private void OnRefreshClick()
    {
        Singleton<GameManager>.Instance.FriendShipMgr.ReqRefreshNewFriendsMessage();
    }

    /// <summary>
    /// Both branches follow the same rule. A missing record or a LockTime of zero or less enables
    /// the button with its idle label. A positive LockTime, for example 5, disables the button and
    /// formats 5 into the countdown string. Any other type is ignored.
    /// </summary>
    private void OnLockBtnCDEvent(LockBtnType type)
    {
        if (!_selfOpenClose.IsOpened)
        {
            return;
        }

        LockBtnCD lockBtnCD = Singleton<GameManager>.Instance.FriendShipMgr.GetLockBtnCDByType(type);
        if (type == LockBtnType.OneKeyApply)
        {
            if(lockBtnCD == null || lockBtnCD.LockTime <= 0)
            {
                this._oneKeyApplyBtn.enabled = true;
                _onKeyApplyLbl.text = LanUtil.GetLanStr(159959);
            }
            else
            {
                this._oneKeyApplyBtn.enabled = false;
                _onKeyApplyLbl.text = string.Format(LanUtil.GetLanStr(159960), lockBtnCD.LockTime);
            }
        }
        else if (type == LockBtnType.SearchListChange)
        {
            if (lockBtnCD == null || lockBtnCD.LockTime <= 0)
            {
                this._refreshBtn.enabled = true;
                _refreshLbl.text = LanUtil.GetLanStr(159961);
            }
            else
            {
                this._refreshBtn.enabled = false;
                _refreshLbl.text =  string.Format(LanUtil.GetLanStr(159962), lockBtnCD.LockTime);
            }
        }

        
    }

    /// <summary>
    /// Called once from Awake. A second call would add every handler again, so each click and event
    /// would fire twice.
    /// </summary>
    protected override void BindEvent()
    {
       base.BindEvent();
       this._selfOpenClose.OnOpenStartEvent += this.OnPanelStartOpen;
       this._selfOpenClose.OnCloseStartEvent += this.OnPanelStartClose;

       EventDelegate.Add(this._searchBtn.onClick, new EventDelegate.Callback(this.OnSerachClick));
       EventDelegate.Add(this._oneKeyApplyBtn.onClick, new EventDelegate.Callback(this.OnOneKeyApplyClick));
       EventDelegate.Add(this._refreshBtn.onClick, new EventDelegate.Callback(this.OnRefreshClick));

       Singleton<GameManager>.Instance.FriendShipMgr.OnSearchFriendResultEvent += OnSearchFriendResult;
       Singleton<GameManager>.Instance.FriendShipMgr.OnLockBtnCDEvent += OnLockBtnCDEvent;
    }

    /// <summary>
    /// _selfOpenClose is null when Awake bailed early. The GameManager test uses Unity's object
    /// truth check, so unsubscribing is skipped once that singleton has been destroyed, for example
    /// during shutdown.
    /// </summary>
    protected override void UnBindEvent()
    {
        base.UnBindEvent();
        if( this._selfOpenClose != null )
        {
            _selfOpenClose.OnOpenStartEvent -= this.OnPanelStartOpen;
            _selfOpenClose.OnCloseStartEvent -= this.OnPanelStartClose;

        }
        if (Singleton<GameManager>.Instance)
        {
            Singleton<GameManager>.Instance.FriendShipMgr.OnLockBtnCDEvent -= OnLockBtnCDEvent;
            Singleton<GameManager>.Instance.FriendShipMgr.OnSearchFriendResultEvent -= OnSearchFriendResult;

        }
    }

   

    /// <summary>
    /// The manager outlives this panel, so its two events must be detached here or they would keep
    /// calling into a destroyed component.
    /// </summary>
    private void OnDestroy()
    {
        UnBindEvent();
    }

}
