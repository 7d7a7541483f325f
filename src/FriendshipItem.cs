/*
 * Renders one row of a friendship list: head icon, level, name, VIP level, and the controls for
 * the row's relationship type (recent contact, friend, blacklist, search result or friend
 * application). RereshUI stores the player id and type and reads the player's record from
 * FriendShipMgr. It then calls InitUI to reset which sections are visible for that type, and
 * finally refines those sections from the record. Button clicks pass the stored id to
 * FriendShipMgr and show a tip for some results. ShowCheckBox switches the row into or out of
 * selection mode without a full refresh.
 */
using DG.Tweening;
using UnityEngine;
public class FriendshipItem : MonoBehaviour
{
    
    /// <summary>
    /// Set by RereshUI. It decides which sections InitUI shows, which record lookups use, and
    /// whether a tap on the row opens chat.
    /// </summary>
    private RelationshipType _relationshipType;

    public CharacterHeadIcon _headIcon;

    public UILabel _playerLevelLbl;

    public UILabel _playerNameLbl;

    public UILabel _playerVipLevelLbl;

    public GameObject _giftGo;

    public UIButton _receiveGift;

    public UIButton _giveGift;

    public UIToggle _checkBox;

    public UIButton _chatBtn;

    public GameObject _onlineStateGo;

    public GameObject _onlieGo;

    public GameObject _offlineGo;

    public UILabel _offlineTimeLbl;

    public GameObject _rencentStateGo;

    public UIButton _recentAddFriendBtn;

    public UILabel _rencentfriendStateLbl;

    public GameObject _recentHitGo;

    public UIButton _addFriendBtn;

    public GameObject _applyParent;

    public UIButton _disagreeBtn;

    public UIButton _agreeBtn;

    public UIButton _resumeBtn;

    /// <summary>
    /// Stays zero until RereshUI runs. ShowCheckBox treats zero as a row that has not been filled
    /// yet.
    /// </summary>
    private long _playerId;
    public long PlayerId { get { return _playerId; } }

    /// <summary>
    /// If any checked reference is missing, this returns before BindEvent, so none of the row's
    /// buttons or row taps respond.
    /// </summary>
    void Awake()
    {
        if (this._headIcon == null || this._playerLevelLbl == null || this._playerNameLbl == null 
            || this._playerVipLevelLbl == null || this._giftGo == null || this._receiveGift == null 
            || this._giveGift == null || this._checkBox == null || this._onlineStateGo == null 
            || this._onlieGo == null  || this._offlineGo == null || this._offlineTimeLbl == null  
            || this._addFriendBtn == null || this._applyParent == null || this._disagreeBtn == null 
            || this._agreeBtn == null || this._resumeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("FriendshipItem bind error");
            }
            return;
        }

        this.BindEvent();
    }

    /// <summary>
    /// Expects the manager to hold a record for this type and id, because the record's fields are
    /// read directly. isShowCheckBox only sets checkbox visibility here and does not hide the gift
    /// buttons the way ShowCheckBox(true) does.
    /// </summary>
    public void RereshUI(RelationshipType type, long playerId,bool isShowCheckBox)
    {
        this._playerId = playerId;
        this._relationshipType = type;
        // The lookup is keyed by both type and id, so the same player id in two lists yields each
        // list's own record.
        RelationshipPlayer relationshipPlayer = Singleton<GameManager>.Instance.FriendShipMgr.GetRelationshipPlayer(this._relationshipType, this._playerId);
        this._headIcon.UpdateHead(relationshipPlayer.CharacterId, relationshipPlayer.StageLevel, relationshipPlayer.GrowthLevel, true);
        this._playerLevelLbl.text = relationshipPlayer.Level.ToString();
        this._playerLevelLbl.text = string.Format(LanUtil.GetLanStr(200018), relationshipPlayer.Level.ToString());
        this._playerNameLbl.text = relationshipPlayer.PlayerName;
        this._playerVipLevelLbl.text = string.Format(LanUtil.GetLanStr(200019), relationshipPlayer.Vip.ToString());
        // Must run after _relationshipType is set and before the switch below, which adjusts what
        // InitUI reset. For a recent contact, InitUI shows _rencentStateGo and the switch hides it
        // again if the player is already a friend.
        this.InitUI();
        this._recentHitGo.SetActive(false);

        this._checkBox.gameObject.SetActive(isShowCheckBox);


        switch (this._relationshipType)
        {
            // The recent-contact state section stays visible only when the player is not yet in
            // the friends list. The label and the add button inside it are then shown as
            // opposites.
            case RelationshipType.RecentContact:
                bool isAlreadyAdd = Singleton<GameManager>.Instance.FriendShipMgr.IsInRelationshipList(RelationshipType.FriendsList, relationshipPlayer.PlayerId);
                this._rencentStateGo.SetActive(!isAlreadyAdd);
                if (!isAlreadyAdd)
                {
                    bool isSendFriendApply = Singleton<GameManager>.Instance.FriendShipMgr.IsInRelationshipList(RelationshipType.FriendsList, relationshipPlayer.PlayerId);
                    _rencentfriendStateLbl.gameObject.SetActive(isSendFriendApply);
                    _recentAddFriendBtn.gameObject.SetActive(!isSendFriendApply);
                }
                bool isSenMsg = Singleton<GameManager>.Instance.FriendShipMgr.GetRecentListMsgState(relationshipPlayer.PlayerId);
                
                break;
            case RelationshipType.FriendsList:
                
                // An OfflineTime of -1 marks the player as online. Any other value is shown as
                // elapsed offline time at the lowest precision.
                if (relationshipPlayer.OfflineTime == -1)
                {
                    this._onlieGo.SetActive(true);
                    this._offlineGo.SetActive(false);
                }
                else
                {
                    this._onlieGo.SetActive(false);
                    this._offlineGo.SetActive(true);
                    this._offlineTimeLbl.text = StringBuilderExtension.TimeToString7(relationshipPlayer.OfflineTime, TimePrecision.UseLowestPrecision);
                }


                // Gift flags map directly to buttons: GiftReceive 1 shows the receive button and
                // GiftSend 0 shows the give button. For example, GiftReceive 1 and GiftSend 1
                // shows only the receive button.
                this._receiveGift.gameObject.SetActive(relationshipPlayer.GiftReceive == 1);
                this._giveGift.gameObject.SetActive(relationshipPlayer.GiftSend == 0);
                this._chatBtn.gameObject.SetActive(true);
               
                break;

            // Blacklist and application rows need nothing beyond InitUI. Search rows have no case,
            // so InitUI alone sets them up.
            case RelationshipType.BlackList:
                break;

            case RelationshipType.ApplyFriend:
                break;
        }
    }

    /// <summary>
    /// The checkbox is toggled even on a row not yet filled. While the checkbox shows, both gift
    /// buttons are hidden. When it hides, they are restored from the record's flags with the same
    /// rule RereshUI uses. A missing record leaves the gift buttons unchanged.
    /// </summary>
    public void ShowCheckBox(bool isShowCheckBox)
    {
        this._checkBox.gameObject.SetActive(isShowCheckBox);
        if (this._playerId == 0)
        {
            return;
        }
        RelationshipPlayer relationshipPlayer = Singleton<GameManager>.Instance.FriendShipMgr.GetRelationshipPlayer(this._relationshipType, this._playerId);
        if (relationshipPlayer != null)
        {
            if (isShowCheckBox == false)
            {
                this._receiveGift.gameObject.SetActive(relationshipPlayer.GiftReceive == 1);
                this._giveGift.gameObject.SetActive(relationshipPlayer.GiftSend == 0);
            }
            else
            {
                this._receiveGift.gameObject.SetActive(false);
                this._giveGift.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each listed type sets the same six sections, so a reused row carries nothing over from its
    /// previous type. A type outside the switch leaves all sections as they were.
    /// </summary>
    private void InitUI()
    {
        switch (_relationshipType)
        {
            case RelationshipType.RecentContact:

                _rencentStateGo.SetActive(true);
                _giftGo.SetActive(false);
                _onlineStateGo.SetActive(false);
                _addFriendBtn.gameObject.SetActive(false);
                _applyParent.SetActive(false);
                _resumeBtn.gameObject.SetActive(false);
                break;

            case RelationshipType.FriendsList:
                
                _giftGo.SetActive(true);
                _onlineStateGo.SetActive(true);
                _addFriendBtn.gameObject.SetActive(false);
                _applyParent.SetActive(false);
                _resumeBtn.gameObject.SetActive(false);

                _rencentStateGo.SetActive(false);
                break;

            case RelationshipType.BlackList:
                _giftGo.SetActive(false);
                _onlineStateGo.SetActive(false);
                _addFriendBtn.gameObject.SetActive(false);
                _applyParent.SetActive(false);
                _resumeBtn.gameObject.SetActive(true);
                _rencentStateGo.SetActive(false);
                break;

            case RelationshipType.SearchList:
                _giftGo.SetActive(false);
                _onlineStateGo.SetActive(false);
                _addFriendBtn.gameObject.SetActive(true);
                _applyParent.SetActive(false);
                _resumeBtn.gameObject.SetActive(false);
                _rencentStateGo.SetActive(false);

                break;

            case RelationshipType.ApplyFriend:
                _giftGo.SetActive(false);
                _onlineStateGo.SetActive(false);
                _addFriendBtn.gameObject.SetActive(false);
                _applyParent.SetActive(true);
                _resumeBtn.gameObject.SetActive(false);
                _rencentStateGo.SetActive(false);
  
                break;
        }
    }

    /// <summary>
    /// A tap on the row body opens chat only for recent contacts. For any other type the tap does
    /// nothing.
    /// </summary>
    private void OnGameObjClick(GameObject obj)
    {
        if (this._relationshipType == RelationshipType.RecentContact )
        {         
            this.OnChatClick();
        } 
    }

    /// <summary>
    /// Only the Received result shows a tip. Other results are silent here.
    /// </summary>
    private void OnReceiveGiftClick()
    {
        RelationshipCheckReslut result = Singleton<GameManager>.Instance.FriendShipMgr.ReceiveGiftFromFriend(_playerId);
        if (result == RelationshipCheckReslut.Received)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159938), null);
        }
    }

    private void OnGiveGiftClick()
    {
        RelationshipCheckReslut result = Singleton<GameManager>.Instance.FriendShipMgr.SendGiftToFriend(_playerId);
        if (result == RelationshipCheckReslut.Gived)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159954), null);
        }
    }

    private void OnChatClick()
    {
        Singleton<GameManager>.Instance.FriendShipMgr.LaunchChat(_playerId);
    }

    /// <summary>
    /// Serves both the search row's add button and the recent-contact add button, and always
    /// targets FriendsList. Tips cover AlreadyExist, Self and ExceedMaxCount. Any other result
    /// shows nothing.
    /// </summary>
    private void OnAddFriendClick()
    {
        AddRelationshipResult addResult = Singleton<GameManager>.Instance.FriendShipMgr.AddRelationshipPlayer(RelationshipType.FriendsList, _playerId);
        if (addResult == AddRelationshipResult.AlreadyExist)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159947), null);
        }
        else if(addResult == AddRelationshipResult.Self)
        {

            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159941), null);
        }
        else if(addResult == AddRelationshipResult.ExceedMaxCount)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159948), null);
        }
    }

    private void OnDisagreeClick()
    {
         this.ReplyRelationship(AnswerType.DisAgree);
    }

    private void OnAgreeClick()
    {
        this.ReplyRelationship(AnswerType.Agree);
    }

    /// <summary>
    /// Agree and disagree share this path and differ only in AnswerType. Tips cover AlreadyExist
    /// and NoApply.
    /// </summary>
    private void ReplyRelationship(AnswerType type )
    {
        AddRelationshipResult addResult = Singleton<GameManager>.Instance.FriendShipMgr.ReplyRelationship(type, _playerId);
        if (addResult == AddRelationshipResult.AlreadyExist)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159947), null);
        }
        else if (addResult == AddRelationshipResult.NoApply)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159952), null);
        }
    }

    /// <summary>
    /// Removes the player from the blacklist through the manager. This row's visibility is not
    /// changed here.
    /// </summary>
    private void OnResumeClick()
    {
        Singleton<GameManager>.Instance.FriendShipMgr.RemoveRelationshipPlayer(RelationshipType.BlackList, _playerId);
    }

	
	

    /// <summary>
    /// The row tap assigns onClick with "=", which replaces any delegate already on that listener,
    /// while the buttons use EventDelegate.Add. Called once from Awake, so handlers are not added
    /// twice.
    /// </summary>
    private void BindEvent()
    {	
        UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate (OnGameObjClick);
		EventDelegate.Add(this._receiveGift.onClick, new EventDelegate.Callback (this.OnReceiveGiftClick));
		EventDelegate.Add(this._giveGift.onClick, new EventDelegate.Callback (this.OnGiveGiftClick));
		EventDelegate.Add(this._chatBtn.onClick, new EventDelegate.Callback (this.OnChatClick));
		EventDelegate.Add(this._addFriendBtn.onClick, new EventDelegate.Callback (this.OnAddFriendClick));
		EventDelegate.Add(this._disagreeBtn.onClick, new EventDelegate.Callback (this.OnDisagreeClick));
		EventDelegate.Add(this._agreeBtn.onClick, new EventDelegate.Callback (this.OnAgreeClick));
		EventDelegate.Add(this._resumeBtn.onClick, new EventDelegate.Callback (this.OnResumeClick));
        EventDelegate.Add(this._recentAddFriendBtn.onClick, new EventDelegate.Callback(this.OnAddFriendClick));

    }

}
