/*
 * Tracks the main player's VIP level and charged soul, the privileges that level grants, and which
 * VIP gift levels have been claimed. The player's attribute and info events fill _curVipLv and
 * _chargeSoul, rebuild the privilege dictionary from VipLevelConfig, and raise change events.
 * Server gift messages replace or extend the claimed-level list. The level-attribute change and
 * both gift messages recompute the new-gift flag, which raises OnHasNewGiftChangedEvent only when
 * it flips. Subscriptions made in the constructor are removed in Destroy.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Snapshot of one privilege at the current VIP level. The id and value come from the level's
/// Privilege entry, and the type and cap come from PrivilegeConfig, looked up by the same id.
/// </summary>
public struct PrivilegeInfo
{
    private PrivilegeID _id;
    private PrivilegeType _type;
    private int _value;
    private int _maxValue;

    public PrivilegeInfo(Privilege info)
    {
	_id = (PrivilegeID)info.id;
	_value = info.value;

	// Type and MaxValue come from the shared privilege config, not from the level entry, so a
	// given id has the same type and cap at every level.
	var privilegeConfig = ConfigManager.Instance.PrivilegeConfig.GetConfigById(info.id);
	_type = (PrivilegeType)privilegeConfig.Type;
	_maxValue = privilegeConfig.MaxNum;
    }

    public PrivilegeType Type { get { return _type; } }
    public PrivilegeID Id { get { return _id; } }
    public int Value { get { return _value; } }
    public int MaxValue { get { return _maxValue; } }
    /// <summary>
    /// Fixed at 10 for every privilege; no config is read.
    /// </summary>
    public int NeedLv { get { return 10; } }
    /// <summary>
    /// Privileges of any other type count as open; a FunctionOpen privilege is open only when its
    /// value is exactly 1.
    /// </summary>
    public bool IsFunctionOpen()
    {
	if ( _type != PrivilegeType.FunctionOpen )
	    return true;

	return _value == 1;
    }

    /// <summary>
    /// Returns the value only for VipLevel-type privileges, and 0 for every other type.
    /// </summary>
    public int GetFunctionValue()
    {
	if ( _type != PrivilegeType.VipLevel )
	    return 0;

	return _value;
    }

    /// <summary>
    /// True only for a VipLevel privilege whose value equals its configured MaxNum, e.g. value 5
    /// with MaxNum 5.
    /// </summary>
    public bool IsMaxValue()
    {
	if ( _type != PrivilegeType.VipLevel )
	    return false;

	return _value == _maxValue;
    }
}

public class VipMgr : GameSystem
{
    /// <summary>
    /// Values are single bits, so receivers can test them with &amp;, as VipWelfareMgr does for
    /// Level.
    /// </summary>
    public enum VipAttributeType
    {
	Level = 0x1,
	ChargeSoul = 0x2,
    }

    public const float SOUL_TO_RMB = 100f;

    private int _curVipLv;
    private int _chargeSoul;
    private System.Collections.Generic.Dictionary<PrivilegeID, PrivilegeInfo> _curVipPrivilegeDic = new Dictionary<PrivilegeID, PrivilegeInfo>();

    /// <summary>
    /// A default struct with every field zeroed, returned by GetVipInfo when the current level
    /// lacks the requested privilege.
    /// </summary>
    private PrivilegeInfo _invalidPrivilegeInfo = new PrivilegeInfo();
    public PrivilegeInfo InvalidPrivilegeInfo { get { return _invalidPrivilegeInfo; } }

    private int _vipMaxLv;
    private bool _hasNewGift;
    /// <summary>
    /// VIP levels whose gift has been claimed; replaced wholesale by the server list and appended
    /// to on each successful claim.
    /// </summary>
    private System.Collections.Generic.List<int> _vipGiftList = new List<int>();

    public event Callback<VipAttributeType> OnVipBaseInfoChangeEvent;
    public event Callback OnVipPrivilegeChangeEvent;

    public event Callback OnVipGiftsRefreshEvent;
    public event Callback<int> OnReceiveVipGiftEvent;
    public event Callback OnHasNewGiftChangedEvent;

    public VipMgr()
    {
	Protocol protocol = UnityNetWork.Instance.Protocol;
	protocol.OnResVipGiftLevelInfosMessage += OnResVipGiftLevelInfosMsg;
	protocol.OnResVipRewardMessage += OnResVipRewardMsg;

	GameManager gameManager = GameManager.Instance;
	gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnAttributeChanged;
	gameManager.MainPlayer.OnPlayerInfoReceivedEvent += OnPlayerInfoReceived;
    }

    public override void Destroy()
    {
	UnityNetWork instance = UnityNetWork.Instance;
	if ( instance != null ) {
	    Protocol protocol = instance.Protocol;
	    protocol.OnResVipGiftLevelInfosMessage -= OnResVipGiftLevelInfosMsg;
	    protocol.OnResVipRewardMessage -= OnResVipRewardMsg;
	}

	GameManager gameManager = GameManager.Instance;
	if ( gameManager != null ) {
	    gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnAttributeChanged;
	    gameManager.MainPlayer.OnPlayerInfoReceivedEvent -= OnPlayerInfoReceived;
	}
    }

    public override void OnLogin( bool isInit )
    {
	if ( !isInit )
	    return;
    }

    #region Vip Gift

    private void OnResVipGiftLevelInfosMsg( Message message )
    {
	var info = message as ResVipGiftLevelInfosMessage;
	// Replaces the list with the server's, then notifies listeners before recomputing the new-gift
	// flag.
	_vipGiftList = info.GetVipGiftLevelInfos();
	if ( OnVipGiftsRefreshEvent != null )
	    OnVipGiftsRefreshEvent();

	UpdateNewGiftState();
    }

    private void OnResVipRewardMsg( Message message )
    {
	var info = message as ResVipRewardMessage;
	// Result 0 means success, and the level is recorded locally without waiting for a full
	// refresh; other results only log in debug builds and leave state unchanged.
	if ( info.Result == 0 ) {
	    _vipGiftList.Add(info.RewardLevel);
	    if ( OnReceiveVipGiftEvent != null )
		OnReceiveVipGiftEvent(info.RewardLevel);

	    UpdateNewGiftState();
	} else {
	    if ( Global.DEBUG )
		Debug.LogWarning("vip gift result error: " + info.Result);
	}
    }

    public void ReqGetVipReward( int vipLv )
    {
	ReqVipRewardMessage msg = new ReqVipRewardMessage();
	msg.VipLevel = vipLv;
	UnityNetWork.Instance.SendMessage(msg, false);
    }

    #endregion

    #region 更新玩家VIP信息
    private void OnAttributeChanged( PlayerAttributeType type, int value )
    {
	if ( type == PlayerAttributeType.VipLevel ) {
	    // The value argument is ignored; the level is re-read from PlayerInfo.
	    _curVipLv = GameManager.Instance.MainPlayer.PlayerInfo.VipLevel;
	    // Privileges are rebuilt before the events fire, so handlers calling GetVipInfo see the
	    // new level's set.
	    UpdateCurVipPrivileges();
	    if ( OnVipPrivilegeChangeEvent != null )
		OnVipPrivilegeChangeEvent();

	    if ( OnVipBaseInfoChangeEvent != null )
		OnVipBaseInfoChangeEvent(VipAttributeType.Level);

	    // A higher level can expose unclaimed gifts, so the flag is recomputed.
	    UpdateNewGiftState();
	} else if ( type == PlayerAttributeType.ChargeSoul ) {
	    _chargeSoul = GameManager.Instance.MainPlayer.PlayerInfo.Charge;
	    if ( OnVipBaseInfoChangeEvent != null )
		OnVipBaseInfoChangeEvent(VipAttributeType.ChargeSoul);
	}
    }

    private void OnPlayerInfoReceived()
    {
	PlayerBaseInfo playerInfo = GameManager.Instance.MainPlayer.PlayerInfo;
	_curVipLv = playerInfo.VipLevel;
	_chargeSoul = playerInfo.Charge;

	UpdateCurVipPrivileges();
	if ( OnVipPrivilegeChangeEvent != null )
	    OnVipPrivilegeChangeEvent();

	if ( OnVipBaseInfoChangeEvent != null )
	    OnVipBaseInfoChangeEvent(default(VipAttributeType));
    }

    private void UpdateCurVipPrivileges()
    {
	// Cleared first, so a level with no config leaves no privileges, and every GetVipInfo call
	// then falls back to the invalid entry.
	_curVipPrivilegeDic.Clear();
	var vipLvConfig = ConfigManager.Instance.VipLevelConfig.GetConfigById(_curVipLv);
	if ( vipLvConfig == null )
	    return;

	for ( int i = 0; i < vipLvConfig.Privileges.Length; ++i ) {
	    var privilegeInfo = new PrivilegeInfo(vipLvConfig.Privileges[i]);
	    // Add throws if one level lists the same privilege id twice.
	    _curVipPrivilegeDic.Add(privilegeInfo.Id, privilegeInfo);
	}
    }

    private void UpdateNewGiftState()
    {
	bool hasNew = false;
	// Scans levels 0 through the current level inclusive and stops at the first one whose gift is
	// not yet in the claimed list. E.g. at level 3 with gifts on levels 2 and 3 and only 2
	// claimed, level 3 sets hasNew.
	for ( int i = 0; i <= _curVipLv; ++i ) {
	    if ( CheckVipHasGift(i) && !CheckVipGiftGetted(i) ) {
		hasNew = true;
		break;
	    }
	}

	// The event fires only when the flag changes, not on every recompute.
	if ( hasNew != _hasNewGift ) {
	    _hasNewGift = hasNew;
	    if ( OnHasNewGiftChangedEvent != null )
		OnHasNewGiftChangedEvent();
	}
    }
    #endregion

    public PrivilegeInfo GetVipInfo( PrivilegeID privilegeID )
    {
	PrivilegeInfo privilegeInfo;
	if ( _curVipPrivilegeDic.TryGetValue(privilegeID, out privilegeInfo) )
	    return privilegeInfo;

	if ( Global.DEBUG )
	    Debug.LogWarning(string.Format("Failed to find vip info {0}!", privilegeID));
	return _invalidPrivilegeInfo;
    }

    public int GetRequiredChargeSoulToUpgrade( int fromLv, int toLv )
    {
	var configManager = ConfigManager.Instance;
	var fromConfig = configManager.VipLevelConfig.GetConfigById(fromLv);
	var toConfig = configManager.VipLevelConfig.GetConfigById(toLv);
	// Difference of the cumulative NeedSoul thresholds, e.g. 2000 at toLv minus 500 at fromLv
	// gives 1500. Both levels must have a config entry.
	return toConfig.NeedSoul - fromConfig.NeedSoul;
    }

    /// <summary>
    /// 充值魂匣-VIP需要的魂匣
    /// </summary>
    public int GetVipChargeSoulBalance()
    {
	var curConfig = ConfigManager.Instance.VipLevelConfig.GetConfigById(_curVipLv);
	if ( curConfig == null )
	    return _chargeSoul;

	// Soul charged beyond the current level's threshold, e.g. 1200 charged at a level needing 1000
	// gives 200. Without a config, the full charge is returned.
	return _chargeSoul - curConfig.NeedSoul;
    }

    public int CurVipLv { get { return _curVipLv; } }
    public int ChargeSoul { get { return _chargeSoul; } }
    public bool HasNewGift { get { return _hasNewGift; } }
    public int VipMaxLv {
	get {
	    // 0 marks the value as not yet computed; the scan keeps the highest VipLevel across all
	    // configs. If every config has level 0, the scan repeats on each read.
	    if ( _vipMaxLv == 0 ) {
		var configs = ConfigManager.Instance.VipLevelConfig.Configs;
		foreach ( var key in configs.Values ) {
		    _vipMaxLv = Mathf.Max(key.VipLevel, _vipMaxLv);
		}
	    }
	    return _vipMaxLv;
	}
    }

    /// <summary>
    /// 判断对应vip等级是否有礼包
    /// </summary>
    public bool CheckVipHasGift( int vipLv )
    {
	VipLevelConfig info = ConfigManager.Instance.VipLevelConfig.GetConfigById(vipLv);
	// A missing config counts as no gift.
	return info != null && info.GiftTitle > 0;
    }

    public bool CheckVipGiftGetted( int vipLv )
    {
	// Linear search of the claimed list.
	return _vipGiftList.IndexOf(vipLv) >= 0;
    }
}
