/*
 * Builds and claims the VIP welfare reward: a merged list of the VipGift items of the VIP levels
 * above the last claimed one, up to the current level. The server's info message sets the claimed
 * flag and the last claimed level. Their private setters do nothing on an unchanged value;
 * otherwise they recompute the claim state or rebuild the list. VIP level changes from VipMgr also
 * trigger both updates. A claim request is sent only while CanGetReward is true, and a successful
 * claim just raises GotRewardEvent.
 */
using System.Collections.Generic;
using UnityEngine;

public class VipWelfareMgr : GameSystem
{

    private bool _canGetReward;
    private bool _isGotReward;
    private int _lastGotRewardVip;
    private System.Collections.Generic.List<RewardItem> _rewardList = new List<RewardItem>();

    public event Callback GotRewardEvent;
    public event Callback CurRewardListChangedEvent;
    public event Callback CanGetRewardStateChangedEvent;

    public VipWelfareMgr()
    {
	Protocol protocol = UnityNetWork.Instance.Protocol;
	protocol.OnResVipWelfareInfoMessage += ResVipWelfareInfo;
	protocol.OnResGetVipWelfareRewardMessage += ResGetVipWelfareReward;

	GameManager gameMgr = GameManager.Instance;
	gameMgr.VipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
    }


    public System.Collections.Generic.List<RewardItem> RewardList
    {
	get { return _rewardList; }
    }

    public int LastGotRewardVip
    {
	get { return _lastGotRewardVip; }
	private set
	{
	    if ( _lastGotRewardVip == value )
		return;

	    _lastGotRewardVip = value;
	    // The list starts above the last claimed level, so it is rebuilt on every change.
	    UpdateRewardList();
	}
    }

    public bool IsGotReward
    {
	get { return _isGotReward; }
	private set
	{
	    if ( _isGotReward == value )
		return;
	    _isGotReward = value;
	    // Claimability depends on this flag, so it is recomputed whenever the flag flips.
	    UpdateCanGetRewardState();
	}
    }

    public bool CanGetReward
    {
	get { return _canGetReward; }
	private set
	{
	    if ( _canGetReward == value )
		return;

	    _canGetReward = value;
	    if ( CanGetRewardStateChangedEvent != null )
		CanGetRewardStateChangedEvent();
	}
    }

    public override void Destroy()
    {
	UnityNetWork instance = UnityNetWork.Instance;
	if ( instance != null ) {
	    Protocol protocol = instance.Protocol;
	    protocol.OnResVipWelfareInfoMessage -= ResVipWelfareInfo;
	    protocol.OnResGetVipWelfareRewardMessage -= ResGetVipWelfareReward;
	}

	GameManager gameMgr = GameManager.Instance;
	if ( gameMgr != null ) {
	    gameMgr.VipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
	}
    }

    public override void OnLogin(bool isInit)
    {
	if ( !isInit )
	    return;

	// Fields are reset directly, bypassing the setters, so no change events fire during login.
	_canGetReward = false;
	_isGotReward = false;
	_lastGotRewardVip = 0;
	_rewardList.Clear();
    }

    public override void OnStart( bool isInit )
    {
	if ( !isInit )
	    return;

	// Builds the initial claim state and reward list from VipMgr's current level.
	OnVipBaseInfoChange(VipMgr.VipAttributeType.Level);
	// The welfare has no unlock condition (a VIP 0 player sees level 1's rewards): its city button shows from the first start.
	GameManager.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.VipWelfare, true);
    }

    private void ResVipWelfareInfo(Message msg)
    {
	var data = msg as ResVipWelfareInfoMessage;
	// Set before LastGotRewardVip, so the claim state is updated before the list is rebuilt.
	IsGotReward = (data.Received == 1);
	// If ReceivedVip equals the stored value, the setter returns early and the list is not
	// rebuilt.
	LastGotRewardVip = data.ReceivedVip;
    }

    private void ResGetVipWelfareReward(Message msg)
    {
	var data = msg as ResGetVipWelfareRewardMessage;
	if ( data.Result != 0 ) {
	    if ( Global.DEBUG )
		Debug.LogWarning(string.Format("get vipWelfare reward failed,result:{0}", data.Result));
	    return;
	}

	// Success only raises the event; IsGotReward stays unchanged until the next welfare info
	// message.
	if ( GotRewardEvent != null )
	    GotRewardEvent();
    }

    private void ReqGetVipWelfareReward()
    {
	ReqGetVipWelfareRewardMessage msg = new ReqGetVipWelfareRewardMessage();
	UnityNetWork.Instance.SendMessage(msg, false);
    }

    private void UpdateRewardList()
    {
	_rewardList.Clear();
	// Level 0 is treated as 1, so a VIP 0 player is offered level 1's gifts.
	int curVipLv = Mathf.Max(1, GameManager.Instance.VipMgr.CurVipLv);

	var configMgr = ConfigManager.Instance.VipLevelConfig;
	// When the last claimed level equals the current one, the list restarts from level 1. E.g.
	// last 2 with current 5 merges levels 3, 4 and 5, while last 5 with current 5 merges levels 1
	// to 5.
	int startLv = ( LastGotRewardVip == curVipLv ? 0 : LastGotRewardVip );
	for ( int i = startLv; i < curVipLv; ++i ) {
	    // Each level from startLv + 1 to curVipLv must have a config, since its VipGift array is
	    // read directly.
	    VipLevelConfig config = configMgr.GetConfigById(i + 1);
	    foreach ( var reward in config.VipGift ) {
		MergeReward(reward.itemId, reward.itemCount);
	    }
	}
	_rewardList.Sort(SortReward);

	if ( CurRewardListChangedEvent != null )
	    CurRewardListChangedEvent();
    }

    private void MergeReward( int itemId, int count )
    {
	// Items with the same id are summed into one entry; the element is read out, changed and
	// stored back into the list.
	for ( int i = 0; i < _rewardList.Count; ++i ) {
	    RewardItem rw = _rewardList[i];
	    if ( rw.itemId == itemId ) {
		rw.itemCount += count;
		_rewardList[i] = rw;
		return;
	    }
	}
	RewardItem reward = new RewardItem() { itemId = itemId, itemCount = count };
	_rewardList.Add(reward);
    }

    private static int SortReward( RewardItem left, RewardItem right )
    {
	// Orders by ascending item id.
	return left.itemId < right.itemId ? -1 : 1;
    }

    private void OnVipBaseInfoChange(VipMgr.VipAttributeType vipChangedType)
    {
	// Only the Level bit triggers work; ChargeSoul changes and notifications without the Level bit
	// are ignored.
	if ( (vipChangedType & VipMgr.VipAttributeType.Level) == 0 )
	    return;

	UpdateCanGetRewardState();
	UpdateRewardList();
    }

    private void UpdateCanGetRewardState()
    {
	// Claimable only when the server has not reported a claim and the current VIP level is above
	// 0.
	CanGetReward = !IsGotReward && GameManager.Instance.VipMgr.CurVipLv > 0;
    }

    public void RequestVipWelfareReward()
    {
	// Checks the cached state, so no message is sent while a claim is not allowed.
	if ( !CanGetReward )
	    return;

	ReqGetVipWelfareReward();
    }
}
