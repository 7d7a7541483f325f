/*
 * Shows another player's profile panel. When the OpenClosePanel starts opening, the PlayerInfo
 * passed in picks where the player's data comes from: the gang applicant details, the world boss
 * manager, the main scene manager, or, for Friendship and Ranking, the PlayerSyncInfo already
 * held. The labels, the character grid and the chat, blacklist and add-friend buttons are then
 * filled in. Character items reuse the grid's existing children as a pool and clone the first one
 * when more are needed. Button states are recomputed whenever the friendship manager reports a
 * relationship refresh while the panel is open.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class OtherPlayerInfo : MonoBehaviour {
	public UILabel labName;
	public UILabel labFightCapacity;
	public UILabel labLevel;
	public UILabel labVip;
	public UIGrid characters;
	public UIScrollView scrollView;
	public UIGrid interactiveGrid;
	public UIButton chatBtn;
	public UIButton addBlackBtn;
	public UIButton addFriendBtn;
	public GameObject blackObj;

	/// <summary>
	/// Payload expected as the open parameter. OnPanelOpenStart unboxes it with a cast, so opening
	/// the panel with any other type throws.
	/// </summary>
	public struct PlayerInfo {
		public SystemType systemType;
		public long playerId;

		public PlayerInfo(SystemType systemType, long playerId) {
			this.systemType = systemType;
			this.playerId = playerId;
		}
	}

	/// <summary>
	/// Template that is cloned when the player has more characters than the grid already holds. It
	/// is the first child found in Awake.
	/// </summary>
	private CharacterItemInfo _characterItem;
	/// <summary>
	/// Pool of character items, filled from the grid's children in Awake and grown by
	/// UpdateCharacterList. Entries are hidden when not needed but are never removed.
	/// </summary>
	private List<CharacterItemInfo> _characterList = new List<CharacterItemInfo>();
	private OpenClosePanel _openClosePanel;

	/// <summary>
	/// Last opened request. Its playerId, not the synced info's id, is what the blacklist, friend
	/// and relationship checks use.
	/// </summary>
	private PlayerInfo _playerInfo;
	private PlayerSyncInfo _playerSyncInfo;
	private RelationshipPlayer _relationshipPlayer;
	/// <summary>
	/// Cached name used in the blacklist confirmation text.
	/// </summary>
	private string _playerName;

	void Awake() {
		// Missing bindings are only logged in debug builds and execution continues.
		if (labName == null || labFightCapacity == null || labLevel == null || labVip == null || characters == null || scrollView == null) {
			if (Global.DEBUG) {
				Debug.LogError("OtherPlayerInfo component not bind!");
			}
		}

		characters.GetComponentsInChildren(_characterList);
		// Needs at least one CharacterItemInfo under the grid; if there is none, indexing the
		// empty list throws.
		_characterItem = _characterList[0];
		_openClosePanel = GetComponent<OpenClosePanel>();

		if (chatBtn != null) {
			EventDelegate.Add(chatBtn.onClick, OnChatClick);
		}

		if (addBlackBtn != null) {
			EventDelegate.Add(addBlackBtn.onClick, OnBlackClick);
		}

		if (addFriendBtn != null) {
			EventDelegate.Add(addFriendBtn.onClick, OnAddFriendClick);
		}

		_openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

		var friendShipMgr = GameManager.Instance.FriendShipMgr;
		// Stays subscribed for the component's whole lifetime, so OnRelationshipListRefresh has to
		// check IsOpened itself.
		friendShipMgr.OnRefreshRelationshipEvent += OnRelationshipListRefresh;

    }

	void OnDestroy() {
		if (_openClosePanel != null) {
			_openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
		}

		var gm = GameManager.Instance;
		if (gm != null) {
			var friendShipMgr = GameManager.Instance.FriendShipMgr;
			friendShipMgr.OnRefreshRelationshipEvent -= OnRelationshipListRefresh;
		}
	}

	void OnPanelOpenStart(object param) {
		// The scroll view is reset after the content is rebuilt, so the view starts at the first
		// character.
		UpdatePanel((PlayerInfo)param);
		scrollView.ResetPosition();
	}

	void UpdatePanel(PlayerInfo info) {
		_playerInfo = info;
		var id = info.playerId;
		var sceneType = info.systemType;
		GameManager gm = GameManager.Instance;

		// Friendship and Ranking leave _playerSyncInfo unchanged, so the panel shows whatever was
		// assigned before it opened.
		if (sceneType == SystemType.Gang) {
			// The gang branch reuses one PlayerSyncInfo object and overwrites its fields from the
			// applicant's detail each time.
			if (_playerSyncInfo == null) {
				_playerSyncInfo = new PlayerSyncInfo();
			}
			var applyer = GameManager.Instance.GangMgr.GangApplyerMgr.GetApplyerDetail(id);
			var applyerInfo = applyer.detailInfo.ApplyerInfo;
			_playerSyncInfo.PlayerName = applyerInfo.Name;
			_playerSyncInfo.VipLevel = applyerInfo.VipLevel;
			_playerSyncInfo.PlayerLevel = applyerInfo.Level;
			_playerSyncInfo.Fighting = applyerInfo.FightPower;
			_playerSyncInfo.OfflineTime = applyerInfo.OfflineTime;
			_playerSyncInfo.SetCharacterSyncInfo(applyer.detailInfo.GetCharacters());
            
        } else if (sceneType == SystemType.Friendship || sceneType == SystemType.Ranking) {
			//由好友赠送协议保证
		} else if (sceneType == SystemType.WorldBoss){
            _playerSyncInfo = GameManager.Instance.WorlBossMgr.GetOtherPlayerInfoById(id);
        }
        else {
			_playerSyncInfo = gm.MainSceneMgr.GetOtherPlayerInfoById(id);
		}
		_relationshipPlayer = new RelationshipPlayer();

		UpdatePlayerInfo();

		// Only this call passes the system type. The relationship refresh path uses the None
		// default.
		UpdateFriendRelationshipBtnState(sceneType);
	}

	void UpdatePlayerInfo() {
		labName.text = _playerSyncInfo.PlayerName;
		_playerName = _playerSyncInfo.PlayerName;
		labLevel.text = string.Format(LanUtil.GetLanStr(1038), _playerSyncInfo.PlayerLevel);
		labVip.text = string.Format(LanUtil.GetLanStr(1038), _playerSyncInfo.VipLevel);
		labFightCapacity.text = _playerSyncInfo.Fighting.ToString();
		UpdateCharacterList(_playerSyncInfo.GetCharacterSyncInfo());
	}

	void UpdateCharacterList(List<CharacterSyncInfo> characterSyncInfo) {
		int characterCount = characterSyncInfo.Count;
		int i;
		// Example: with 3 characters and a pool of 5, items 0–2 are updated and shown and the
		// second loop hides 3–4. With 7 characters and a pool of 5, two clones are added and
		// nothing is hidden.
		for (i = 0; i < characterCount; i++) {
			CharacterItemInfo characterInfo;
			if (i < _characterList.Count) {
				//Update
				characterInfo = _characterList[i];
			} else {
				//Instantiate
				var trans = _characterItem.transform;
				// The clone takes the template's world position and rotation. Assigning
				// transform.parent keeps world values, so the local scale is then copied from the
				// template.
				characterInfo = Instantiate(_characterItem, trans.position, trans.rotation) as CharacterItemInfo;
				characterInfo.transform.parent = trans.parent;
				characterInfo.transform.localScale = trans.localScale;
				_characterList.Add(characterInfo);
			}
			characterInfo.SetCharacter(characterSyncInfo[i]);
			characterInfo.gameObject.SetActive(true);
		}

		//Hide useless character panel
		var charCount = _characterList.Count;
		// i carries on from where the first loop ended, so only the surplus pool items are hidden.
		for (; i < charCount; i++) {
			_characterList[i].gameObject.SetActive(false);
		}

		// The grid is repositioned after the activation changes so it lays out the current set of
		// items.
		characters.Reposition();
	}

	void OnChatClick() {
		UIManager.Instance.OpenPanel(PanelType.ChatPanel, false);
		var chatPlayer = new RelationshipPlayer();
		chatPlayer.PlayerId = _playerSyncInfo.PlayerId;
		chatPlayer.PlayerName = _playerSyncInfo.PlayerName;
		chatPlayer.MeetTime = 0L;
		// The chat entry takes its avatar data from the first character, so at least one character
		// must exist.
		CharacterSyncInfo firstCharacter = _playerSyncInfo.GetCharacterSyncInfo()[0];
		chatPlayer.CharacterId = firstCharacter.CharacterId;
		chatPlayer.StageLevel = firstCharacter.StageLevel;
		chatPlayer.GrowthLevel = firstCharacter.GrowthLevel;
		chatPlayer.Level = _playerSyncInfo.PlayerLevel;
		// -1 is the value that UpdateFriendRelationshipBtnState treats as allowing chat.
		chatPlayer.OfflineTime = -1;
		chatPlayer.Vip = _playerSyncInfo.VipLevel;
		chatPlayer.GiftReceive = 0;
		chatPlayer.GiftSend = 0;
		GameManager.Instance.ChatMgr.SelectWhisperPlayer(chatPlayer);
		_openClosePanel.Close(false);
	}

	void OnBlackClick() {
		string tipsContent = string.Format(LanUtil.GetLanStr(5007), _playerName);
		// The player is only added in ConfirmAddBlack, after the player confirms.
		AlertMgr.Instance.OpenYesOrNoPanel(tipsContent, ConfirmAddBlack);
	}

	void ConfirmAddBlack(bool yesOrNo) {
		if (yesOrNo) {
			var result = GameManager.Instance.FriendShipMgr.AddRelationshipPlayer(RelationshipType.BlackList, _playerInfo.playerId);
			// Only AlreadyExist gets a tip here; other results show nothing.
			if (result == AddRelationshipResult.AlreadyExist) {
				AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159943));
			}
		}
	}

	void OnAddFriendClick() {
		// The friend request is sent without confirmation. Each listed failure result has its own
		// tip, and any other result is silent.
		var result = GameManager.Instance.FriendShipMgr.AddRelationshipPlayer(RelationshipType.FriendsList, _playerInfo.playerId);
		if (result == AddRelationshipResult.AlreadyExist) {
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159947));
		} else if (result == AddRelationshipResult.Self) {
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159941));
		} else if (result == AddRelationshipResult.ExceedMaxCount) {
			AlertMgr.Instance.OpenSimpleTips(LanUtil.GetLanStr(159948));
		}
	}

	void OnRelationshipListRefresh(RelationshipType type) {
		if (!_openClosePanel.IsOpened) {
			return;
		}

		UpdateFriendRelationshipBtnState();
	}

	void UpdateFriendRelationshipBtnState(SystemType systemType = SystemType.None) {
		var friendShipMgr = GameManager.Instance.FriendShipMgr;
		// Membership in each list is tested by a non-null lookup.
		bool isBlack = friendShipMgr.GetRelationshipPlayer(RelationshipType.BlackList, _playerInfo.playerId) != null;
		bool isFriend = friendShipMgr.GetRelationshipPlayer(RelationshipType.FriendsList, _playerInfo.playerId) != null;
		bool isSelf = _playerInfo.playerId == GameManager.Instance.MainPlayer.PlayerInfo.PlayerId;
		// Order of checks: self, then neither list, then blacklist, then friend. A player found in
		// both lists takes the blacklist branch.
		if (isSelf) {
			chatBtn.gameObject.SetActive(true);
			chatBtn.isEnabled = false;
			addBlackBtn.gameObject.SetActive(false);
			addFriendBtn.gameObject.SetActive(false);
			blackObj.gameObject.SetActive(false);

		} else if (!isBlack && !isFriend) {
			chatBtn.gameObject.SetActive(true);
			// Chat is enabled only when OfflineTime equals -1.
			chatBtn.isEnabled = _playerSyncInfo.OfflineTime == -1;
			addBlackBtn.gameObject.SetActive(true);
			addFriendBtn.gameObject.SetActive(true);
			blackObj.gameObject.SetActive(false);

		} else if (isBlack) {
			chatBtn.gameObject.SetActive(false);
			addBlackBtn.gameObject.SetActive(false);
			addFriendBtn.gameObject.SetActive(false);
			blackObj.gameObject.SetActive(true);

		} else {//isFriend
			chatBtn.gameObject.SetActive(true);
			chatBtn.isEnabled = _playerSyncInfo.OfflineTime == -1;
			addBlackBtn.gameObject.SetActive(true);
			addFriendBtn.gameObject.SetActive(false);
			blackObj.gameObject.SetActive(false);
		}

		// A world boss open hides chat whichever relationship branch ran above.
		if (systemType == SystemType.WorldBoss) {
			chatBtn.gameObject.SetActive(false);
		}

		// Asks the grid to lay out again, because buttons were shown or hidden.
		interactiveGrid.repositionNow = true;
	}
}
