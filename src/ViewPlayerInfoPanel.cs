/*
 * Shows a viewed player's profile inside a panel driven by the OpenClosePanel on the same object.
 * Awake validates the serialized references, wires button clicks and subscribes to friendship,
 * gang and view-player events, and OnDestroy removes those subscriptions. When ViewPlayerMgr
 * reports a result, the panel either opens, and its open-start handler loads CurViewPlayer, or
 * refreshes in place. UpdatePlayerInfo fills the labels and hands off to helpers for the
 * character, arena team, blacklist/friend buttons and gang removal button. _curPlayerInfo holds
 * the shown player for click handlers and change events, which act only while the panel is open.
 */
using System.Collections.Generic;
using System;
using UnityEngine;


/// <summary>
/// Awake fetches this component with GetComponent and uses it for every IsOpened check.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ViewPlayerInfoPanel : MonoBehaviour
{
  /// 由于字段过多，不适合使用UIFieldBinder进行绑定
	public UILabel playerNameLab;	
	public UILabel vipLevelLab;
	public UILabel playerLevelLab;
	public UILabel expLab;
	public UISlider expProgress;
	public UILabel playerIdLab;
	public UILabel fightingLab;
	public UILabel gangNameLab;
	public UIButton removeGangBtn;	/// 移除帮派按钮
	public UIButton addFriendBtn;	/// 增加好友按钮
	public UIButton privateChatBtn;	/// 私聊按钮
	public GrowthLevelStars growthLevel;	/// 进化等级
	public UISprite roleGradeIcoFrontSpr;	/// 职业图标（前景）
	public UISprite roleGradeBigBackSpr;	/// 职业图标（背景）
	public UISprite characterShowSpr;		/// 武将形象显示 
	public UILabel characterNameLab;		/// 主武将名称
	public UILabel arenaRankLab;			/// 竞技场排名
	public List<CharacterHeadIcon> arenaCharacterHeadList;	/// 竞技场队伍 
	public GameObject joinBlackObj;		/// 加黑按钮
	public UIButton joinBlackBtn;
	public GameObject removeFromBlackObj;	/// 移除黑名单
	public UIButton removeBlackBtn;
	public OpenClosePanel removeGangConfirmPanel;	/// 移除帮派面板

	private OpenClosePanel _openClosePanel;
	/// <summary>
	/// Set on each open or refresh. Click handlers and change events act on this player.
	/// </summary>
	private PlayerSyncSimpleInfo _curPlayerInfo;	/// 当前玩家信息
	/// <summary>
	/// Time of the last accepted blacklist click. Join and remove share it, so either one blocks
	/// the other for INTERVAL seconds.
	/// </summary>
	float _lastClickTime = 0;
    const float INTERVAL = 3;//间隔秒数（防止玩家恶意的频繁操作）
	void Awake ()
	{
		// If any listed reference is missing, Awake returns before caching _openClosePanel and
		// subscribing, so no buttons or events get wired. growthLevel, the role-grade sprites,
		// characterNameLab, arenaCharacterHeadList and removeGangConfirmPanel are not part of this
		// check.
		if ( playerNameLab == null 
			|| vipLevelLab == null
			|| playerLevelLab == null
			|| expLab == null
			|| playerIdLab == null
			|| fightingLab == null
			|| gangNameLab == null
			|| removeGangBtn == null
			|| addFriendBtn == null
			|| privateChatBtn == null
			|| characterShowSpr == null

			|| arenaRankLab == null 
			|| expProgress == null

			|| joinBlackObj == null
			|| joinBlackBtn == null
			|| removeFromBlackObj == null
			|| removeBlackBtn == null
			)
		{
			if (Global.DEBUG)
			{
				Debug.LogWarning("ViewPlayerInfoPanel bind error！");
			}
			return ;
		}

		_openClosePanel = GetComponent<OpenClosePanel>();

		// Each open reloads CurViewPlayer, so reopening always shows the latest viewed player.
		_openClosePanel.OnOpenStartEvent += OnOpenStartPanel;

		EventDelegate.Add(removeGangBtn.onClick, new EventDelegate.Callback(OnClickRemoveGang));
		EventDelegate.Add(addFriendBtn.onClick, new EventDelegate.Callback(OnClickAddFriend));
		EventDelegate.Add(privateChatBtn.onClick,new EventDelegate.Callback(OnClickPrivateChat));

		EventDelegate.Add(joinBlackBtn.onClick,new EventDelegate.Callback(OnClickJoinBlack));
		EventDelegate.Add(removeBlackBtn.onClick,new EventDelegate.Callback(OnClickRemoveBlack));

        //增加事件监听
        GameManager gm = Singleton<GameManager>.Instance;
        FriendShipMgr friendShipMgr = gm.FriendShipMgr;
        // Every subscription made here is removed one-for-one in OnDestroy; a new subscription
        // needs a matching removal.
        friendShipMgr.OnFriendshipChange += OnFriendshipChange;

        GangManager gangMgr = gm.GangMgr;
        gangMgr.OnGangMemberInfoChangeEvent += OnGangMemberInfoChange;

        gm.FriendShipMgr.OnResApplyAddRelationshipPlayerResultEvent += OnResApplyAddRelationshipPlayerResult;
        // OnResError handles errors from both FriendShipMgr and ViewPlayerMgr.
        gm.FriendShipMgr.OnErrorMsgEvent += OnResError;

		gm.ViewPlayerMgr.OnViewPlayerResultEvent += OnViewPlayerResult;
        gm.ViewPlayerMgr.OnErrorMsgEvent += OnResError;
	}
	
	private void OnDestroy()
	{
		//移除事件监听
		GameManager gm = Singleton<GameManager>.Instance;
		// When the GameManager singleton is gone, unsubscription is skipped.
		if (gm == null)
		{
			return ; 
		}

		gm.FriendShipMgr.OnFriendshipChange -= OnFriendshipChange;
		gm.GangMgr.OnGangMemberInfoChangeEvent -= OnGangMemberInfoChange;
		gm.FriendShipMgr.OnResApplyAddRelationshipPlayerResultEvent -= OnResApplyAddRelationshipPlayerResult;
		gm.FriendShipMgr.OnErrorMsgEvent -= OnResError;

		gm.ViewPlayerMgr.OnViewPlayerResultEvent -= OnViewPlayerResult;
        gm.ViewPlayerMgr.OnErrorMsgEvent -= OnResError;
	}

	private void OnOpenStartPanel(object param)
	{
		_curPlayerInfo = Singleton<GameManager>.Instance.ViewPlayerMgr.CurViewPlayer;
		UpdatePlayerInfo(_curPlayerInfo);
	} 

	private void OnViewPlayerResult()
	{
		//已经打开，则是刷新

		if (!_openClosePanel.IsOpened)
		{
			// Open raises OnOpenStartPanel, which loads and draws the player, so no direct update
			// is needed on this branch.
			_openClosePanel.Open();
		}
		else
		{
			_curPlayerInfo = Singleton<GameManager>.Instance.ViewPlayerMgr.CurViewPlayer;
			UpdatePlayerInfo(_curPlayerInfo);
		}
	}

	private void UpdatePlayerInfo(PlayerSyncSimpleInfo playerInfo)
	{
	    playerNameLab.text = playerInfo.PlayerName;
	    vipLevelLab.text = playerInfo.VipLevel.ToString();
		playerLevelLab.text = playerInfo.PlayerLevel.ToString();
	    playerIdLab.text=playerInfo.PlayerId.ToString();

		//是否是自己，需要显示经验列表
		long selfId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		// Experience is shown only when viewing oneself. Other players' label and bar are hidden.
		if (selfId == playerInfo.PlayerId)
		{
			PlayerLevelConfig config = Singleton<ConfigManager>.Instance.LevelConfig.GetConfigById(playerInfo.PlayerLevel);
			expLab.text = string.Format(LanUtil.GetLanStr(1004),playerInfo.PlayerExp,config.Exp);
			// The float casts avoid integer division. For example, 300 of 1200 gives 0.25, where
			// integer division would give 0.
			expProgress.value = ((float)playerInfo.PlayerExp / (float)config.Exp);
			expLab.gameObject.SetActive(true);
			expProgress.gameObject.SetActive(true);
		}
		else
		{
			expLab.gameObject.SetActive(false);
			expProgress.gameObject.SetActive(false);
		}
		
		fightingLab.text = playerInfo.Fighting.ToString();

		// Only an exactly empty gang name gets the fallback text.
		if (string.Empty == playerInfo.GangName)
	    {
	        gangNameLab.text = LanUtil.GetLanStr(2549);
	    }
	    else
	    {
	        gangNameLab.text = playerInfo.GangName;          
	    }

		UpdateFightCharacterInfo(playerInfo.CharacterSyncSimpleInfo);
		UpdateArenaCharacterInfo(playerInfo);
		UpdateRelationShipStateInfo(playerInfo);
		UpdateMiscBtnState(playerInfo);

		long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		// The private-chat button is hidden when viewing oneself.
		privateChatBtn.gameObject.SetActive(playerInfo.PlayerId != playerId);

	}

	/// <summary>
	/// 更新武将信息
	/// </summary>
	private void UpdateFightCharacterInfo(CharacterSimpleInfo characterInfo)
	{
		growthLevel.SetGrowthLevelStar(characterInfo.GrowthLevel);	
		
		CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterInfo.CharacterId);
				
		characterNameLab.text = LanUtil.GetLanStr(config.Name);
		ResourceConfig resConfig = null;
		
		// Each lookup reuses resConfig through out. A sprite changes only when its resource is
		// found, so a failed lookup leaves the previous player's image in place.
		ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterRoleGradeBigBack, config.RoleGrade, out resConfig);
		if (resource != null)
		{
			roleGradeBigBackSpr.atlas = resConfig.IconAtlas;
			roleGradeBigBackSpr.spriteName = resource.iconSprite;
		}
		resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterPortraitHalf, config.Id, out resConfig);
		if (resource != null)
		{
			characterShowSpr.atlas = resConfig.IconAtlas;
			characterShowSpr.spriteName = resource.iconSprite;
		}
		resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.CharacterRoleGradeIco, config.RoleGrade, out resConfig);
		if (resource != null)
		{
			roleGradeIcoFrontSpr.atlas = resConfig.IconAtlas;
			roleGradeIcoFrontSpr.spriteName = resource.iconSprite;
		}
	}

	private void UpdateArenaCharacterInfo(PlayerSyncSimpleInfo playerInfo)
	{
		//排名为0的时候说明没有数据
		if (playerInfo.ArenaRank == 0)
		{
			arenaRankLab.text = LanUtil.GetLanStr(101264);
			SetCharacterHeads(arenaCharacterHeadList,null);
		}
		else
		{
			arenaRankLab.text = playerInfo.ArenaRank.ToString();
			SetCharacterHeads(arenaCharacterHeadList,playerInfo.GetArenaCharacters());
		}

	}

	//设置武将头像
	private static void SetCharacterHeads(List<CharacterHeadIcon> headIconList,List<CharacterSimpleInfo> characterList)
	{
		//没有玩家竞技场信息
		if (null == characterList)
		{
			// With no arena data, every head icon is reset to the unknown state.
			for (int i=0;i<headIconList.Count;++i)
			{
				CharacterHeadIcon headIcon = headIconList[i];
				headIcon.SetUnknowState();
			}
			return ;
		}

		for (int i=0;i<headIconList.Count;++i)
		{
			CharacterHeadIcon headIcon = headIconList[i];
			//已经有的情况
			if (i < characterList.Count)
			{
				CharacterSimpleInfo characterInfo = characterList[i];
				headIcon.UpdateHead(characterInfo.CharacterId,characterInfo.StageLevel,characterInfo.GrowthLevel,true);
			}
			//没有的情况
			else
			{
				headIcon.SetUnknowState();
			}
		}
	}
	
	
	/// <summary>
	/// 更新黑名单相关信息
	/// </summary>
	/// <param name="playerInfo"></param>
	private void UpdateRelationShipStateInfo(PlayerSyncSimpleInfo playerInfo)
	{
		long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		//是否查看自己
		if (playerInfo.PlayerId == playerId)
		{
			joinBlackObj.SetActive(false);
			removeFromBlackObj.SetActive(false);
			addFriendBtn.gameObject.SetActive(false);
		}
		else
		{
			FriendShipMgr friendShipMgr = Singleton<GameManager>.Instance.FriendShipMgr;
			
			//不在黑名单列表，可以处理
			bool isInBlackList = friendShipMgr.IsInRelationshipList(RelationshipType.BlackList,playerInfo.PlayerId);
			// Exactly one of the join and remove blacklist objects is visible.
			joinBlackObj.SetActive(!isInBlackList);
			removeFromBlackObj.SetActive(isInBlackList);

			if (!isInBlackList)
			{
				//是不是已经在好友列表
				bool hasInList = friendShipMgr.IsInRelationshipList(RelationshipType.FriendsList,playerInfo.PlayerId);
				//没有的情况下，才显示添加按钮
				addFriendBtn.gameObject.SetActive (!hasInList);
			
			}
			else
			{
				// A blacklisted player never gets the add-friend button.
				addFriendBtn.gameObject.SetActive(false);
			}


		}
	}
	//更新其他相关按钮,请注意调用顺序
	private void UpdateMiscBtnState(PlayerSyncSimpleInfo playerInfo)
	{
		//都要求在同一个帮会中
		long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;

		// The remove button appears only if the viewer has a gang, the target is in the same gang
		// id, the viewer is captain and the target is someone else.
		if (gangMgr.HasGang
			&& gangMgr.GangDetail.Info.GangId == playerInfo.GangId
			&& gangMgr.SelfIsCaptain()
			&& playerInfo.PlayerId != playerId)
		{
			removeGangBtn.gameObject.SetActive(true);
		}
		else
		{
			removeGangBtn.gameObject.SetActive(false);
		}
	}

	private void OnFriendshipChange()
	{
		// Events are ignored while closed, because the next open rebuilds everything through
		// OnOpenStartPanel.
		if (!_openClosePanel.IsOpened)
		{
			return ;
		}
		
		UpdateRelationShipStateInfo(_curPlayerInfo);
	}
	
	/// <summary>
	/// 帮派成员变化
	/// </summary>
	private void OnGangMemberInfoChange(long playerId,GangMenberChangeType type)
	{
		// Only DELETE member changes refresh the gang removal button.
		if (!_openClosePanel.IsOpened || type != GangMenberChangeType.DELETE)
		{
			return ;
		}

		UpdateMiscBtnState(_curPlayerInfo);
	
	}

	private void OnResApplyAddRelationshipPlayerResult()
	{
		if (!_openClosePanel.IsOpened)
		{
			return ;
		}
		
		Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159957));
	}
	
	private void OnClickRemoveGang()
	{
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		
		// The gang and captain conditions are checked again at click time, and then the shown
		// player is handed to the confirm panel as its open parameter.
		if (gangMgr.HasGang
		    && gangMgr.GangDetail.Info.GangId == _curPlayerInfo.GangId
		    && gangMgr.SelfIsCaptain())
		{
			removeGangConfirmPanel.Open(param:_curPlayerInfo);
		}
	}
	
	private void OnClickAddFriend()
	{
		AddRelationshipResult result = Singleton<GameManager>.Instance.FriendShipMgr.AddRelationshipPlayer (RelationshipType.FriendsList,_curPlayerInfo.PlayerId);

		// Only these two immediate results show a tip from this handler.
		if (result == AddRelationshipResult.AlreadyExist)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159947));
		}
		else if(result == AddRelationshipResult.ExceedMaxCount)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159948));
		}
	}
	
	private void OnClickPrivateChat()
	{
		Singleton<GameManager>.Instance.FriendShipMgr.LaunchChat(_curPlayerInfo);
	}
     
    //加入黑名单
	private void OnClickJoinBlack()
	{
		// Throttled by CheckIntervalTime; a rejected click shows a tip and sends nothing.
		if(!CheckIntervalTime()) 
            return;
		
		AddRelationshipResult result = Singleton<GameManager>.Instance.FriendShipMgr.AddRelationshipPlayer (RelationshipType.BlackList,_curPlayerInfo.PlayerId);
		
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		if(result == AddRelationshipResult.ExceedMaxCount){
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5049));
		}
		else if(result == AddRelationshipResult.AlreadyExist){
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(5050));
		}

	}
	
	private void OnClickRemoveBlack()
	{
		// Shares the same throttle timer as OnClickJoinBlack.
		if(!CheckIntervalTime()) 
            return;

		RemoveRelationshipResult result = Singleton<GameManager>.Instance.FriendShipMgr.RemoveRelationshipPlayer(
			RelationshipType.BlackList,_curPlayerInfo.PlayerId);

	}

    private bool  CheckIntervalTime()
    {
        // realtimeSinceStartup ignores Time.timeScale, so the throttle keeps counting while the
        // game is paused or slowed.
        float curTime = Time.realtimeSinceStartup;

        // For example, with the last click at 10.0, a click at 12.5 is rejected (2.5 < 3) and the
        // timer stays at 10.0. A click at 13.2 is accepted and stored. Because the timer starts at
        // 0, clicks in the first 3 seconds after startup are also rejected.
        if(curTime - _lastClickTime < INTERVAL)

        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips("操作过于频繁");
            return false;
        }
        else
        {
            _lastClickTime = curTime;
            return true;
        }
        
    }
	private void OnResError(int errorId)
	{
		//新增异常情况提示
		if(!_openClosePanel.IsOpened)
		{
			return;
		}
		
		// The int is cast to MessageError; error codes not listed below show no tip.
		MessageError errorCode = (MessageError)errorId;
		if (MessageError.FRIEND_PLAYER_NOT_EXIST == errorCode)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159942));
		}
		else if (MessageError.FRIEND_MAX_FRIENDLIST == errorCode)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159948));
		}
		else if (MessageError.FRIEND_MAX_APPLYLIST == errorCode)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159949));
		}
		else if (MessageError.FRIEND_ALREADY_IN_APPLYLIST == errorCode)
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(159950));
		}
	}


}
