/*
 * Head title shown above a character. SetPlayerInfo fills it from another player's synced info for
 * the Enemy camp, or otherwise from the main player's data. It then points a UIFollowTarget at the
 * given transform and sets the widget depths. Non-enemy titles refresh on the main player's level,
 * VIP, stage-up and name-change events, while enemy titles ignore them. ReleaseFollowTarget
 * detaches the title from its target.
 */
using UnityEngine;

public class PlayerHeadPanel : HeadPanel {
	/// <summary>
	/// Base offset added to every computed widget depth.
	/// </summary>
	public const int MIN_WIDGET_DEPTH = 20;

	public UILabel labPlayerName;
	public UILabel labCharacterName;
	public UISprite nameBack;
	public UISprite vipIcon;
	public UIButton checkBtn;

	public UIFollowTarget followTarget;
	public UIWidget[] componentWidgetList;

	private long _playerId;
	private int _characterId;
	private Camp _camp;

	void Awake() {
		if (labPlayerName == null || labCharacterName == null || nameBack == null || vipIcon == null || checkBtn == null || followTarget == null) {
			if (Global.DEBUG) {
				Debug.LogError("PlayerHeadPanel component not bind!");
			}
		}

		var gm = GameManager.Instance;

		// Subscribed for the component's lifetime regardless of camp; each handler checks _camp
		// itself.
		gm.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
		gm.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
	    gm.MainPlayer.OnCharacterNameChangedEvent += OnCharacterNameChangedEvent;
	}

	void OnDestroy() {
		GameManager gm = GameManager.Instance;
		if (gm != null) {
			gm.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
			gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
			gm.MainPlayer.OnCharacterNameChangedEvent -= OnCharacterNameChangedEvent;
		}
	}

	public override void SetPlayerInfo(Camp type, long playerId, CharacterSyncInfo character, int characterId, Transform target, Vector3 targetOffset, int depth) {
		_playerId = playerId;
		_characterId = characterId;
		_camp = type;

		bool isEnemy = type == Camp.Enemy;
		if (isEnemy) {
			GameManager gm = GameManager.Instance;
			// Enemy data comes from the main scene manager, looked up by player id.
			PlayerSyncInfo playerInfo = gm.MainSceneMgr.GetOtherPlayerInfoById(_playerId);
			vipIcon.gameObject.SetActive(playerInfo.VipLevel > 0);
			labPlayerName.text = GetPlayerName(playerInfo.PlayerName, playerInfo.PlayerLevel);
			labPlayerName.color = Color.white;
			if (character != null) {
				SetCharacterName(character.CharacterId, character.StageLevel);
			}
		} else {
			UpdatePlayerInfo();
		}

		// The check button and name backing appear only on enemy titles.
		checkBtn.gameObject.SetActive(isEnemy);
		nameBack.gameObject.SetActive(isEnemy);
		followTarget.targetOffset = targetOffset;
		followTarget.Target = target;
		SetComponentDepth(depth);
	}

	void SetComponentDepth(int depth) {
		var componentCount = componentWidgetList.Length;
		for (int i = 0; i < componentCount; i++) {
			// Each title gets its own block of componentCount depths. Example: with 4 widgets,
			// depth 2 gives 28, 29, 30, 31 and depth 3 gives 32–35, so titles never interleave.
			componentWidgetList[i].depth = (depth * componentCount) + i + MIN_WIDGET_DEPTH;
		}
	}

	void OnPlayerAttributeChanged(PlayerAttributeType type, int value) {
		if (_camp == Camp.Enemy) {
			return;
		}

		// Only Level and VipLevel changes trigger a refresh.
		bool isValidAttr = type == PlayerAttributeType.Level || type == PlayerAttributeType.VipLevel;
		if (!isValidAttr) {
			return;
		}

		UpdatePlayerInfo();
	}

	void OnCharacterNameChangedEvent(string newName, string oldName) {
		if (_camp == Camp.Enemy) {
			return;
		}
		UpdatePlayerInfo();
	}

	void UpdatePlayerInfo() {
		GameManager gm = GameManager.Instance;
		MainPlayer mainPlayer = gm.MainPlayer;
		PlayerBaseInfo playerInfo = mainPlayer.PlayerInfo;
		vipIcon.gameObject.SetActive(playerInfo.VipLevel > 0);
		labPlayerName.text = GetPlayerName(playerInfo.PlayerName, playerInfo.PlayerLevel);
		labPlayerName.color = Color.green;
		var character = mainPlayer.GetCharacterById(_characterId);
		// A missing character falls back to stage 0 for the name color.
		var stageLevel = character != null ? character.Info.StageLevel : 0;
		SetCharacterName(_characterId, stageLevel);
	}

	void OnCharacterInfoChanged(Character character, CharacterChangedType type) {
		if (_camp == Camp.Enemy) {
			return;
		}

		// Only stage-ups of the character shown here trigger a refresh.
		bool isUpgrade = character.Info.CharId == _characterId && type == CharacterChangedType.StageUp;
		if (!isUpgrade) {
			return;
		}

		UpdatePlayerInfo();
	}

	string GetPlayerName(string name, int level) {
		// The shared builder is cleared first. The result is language string 30, the level, a
		// space, then the name.
		var str = Global.defaultStringBuilder;
		str.Clear();
		str.Append(LanUtil.GetLanStr(30));
		str.Append(level);
		str.Append(" ");
		str.Append(name);

		return str.ToString();
	}

	void SetCharacterName(int characterId, int stageLevel) {
		var config = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
		labCharacterName.text = LanUtil.GetLanStr(config.Name);
		// The name color is chosen by stage level from the scene's color config.
		labCharacterName.color = SceneSingleton<ColorConfig>.Instance.GetStageColor(stageLevel);
	}

	public override void ReleaseFollowTarget() {
		followTarget.Target = null;
	}
}
