/*
 * Tracks which assist skills the player has unlocked and which are selected, mirroring server
 * state. The constructor subscribes to network and game events, and Destroy unsubscribes them.
 * Init builds one AssistSkill entry per skill index from config, and a first-time login resets
 * them. Girl info, love-up interactions and new fashions re-evaluate every skill's level. Enable
 * and Disable only send requests; the selection changes when the server response assigns
 * SelectedIds, which rebuilds the enabled Skill list and raises SelectedAssistSkillChangedEvent.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


public sealed class AssistSkillMgr : GameSystem {
	/// <summary>
	/// One entry per skill index, not per config id: several config ids resolve to the same index
	/// through AssistSkillConfig.GetIndex.
	/// </summary>
	List<AssistSkill> _assistSkillList;

	/// <summary>
	/// Once true, the unlock check in OnLevelRecordChanged is skipped, so the system unlock is
	/// reported at most once per start.
	/// </summary>
	bool _isSystemUnlock = false;

	/// <summary>
	/// Holds config ids as sent by the server, not skill indices.
	/// </summary>
	List<int> _selectedIds = new List<int>();
	List<Skill> _enabledAssistSkillList = new List<Skill>();

	public AssistSkillMgr() {
		SubscribeEvent();
	}

	public event Callback SelectedAssistSkillChangedEvent;

	public event Callback<int> OnAssistSkillActiveEvent;

	public override void Destroy () {
		UnsubscribeEvent();
	}

	void SubscribeEvent() {
		var protocol = Singleton<UnityNetWork>.Instance.Protocol;
		protocol.OnResSkillAssistSkillMessage += ResUpdateEnabledAssistSkill;
		var gameManager = Singleton<GameManager>.Instance;
		gameManager.GirlMgr.OnInitGirlInfoEvent += OnInitGirlInfo;
		gameManager.GirlMgr.OnInteractEvent += OnGirlInteract;
		gameManager.GirlMgr.OnActivateNewFashionEvent += OnGirlActivateNewFashion;
		gameManager.Mission.OnLevelRecordChangedEvent += OnLevelRecordChanged;
	}

	void UnsubscribeEvent() {
		var unityNetWork = Singleton<UnityNetWork>.Instance;
		// Either singleton may be null at teardown, so each group of unsubscribes is guarded
		// separately.
		if (unityNetWork != null) {
			var protocol = unityNetWork.Protocol;
			protocol.OnResSkillAssistSkillMessage -= ResUpdateEnabledAssistSkill;
		}
        var gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null) {
            gameManager.GirlMgr.OnInitGirlInfoEvent -= OnInitGirlInfo;
            gameManager.GirlMgr.OnInteractEvent -= OnGirlInteract;
            gameManager.GirlMgr.OnActivateNewFashionEvent -= OnGirlActivateNewFashion;
            gameManager.Mission.OnLevelRecordChangedEvent -= OnLevelRecordChanged;
        }
	}

	public override void Init () {
		InitAssistSkillIds();
	}

	void InitAssistSkillIds() {
		_assistSkillList = new List<AssistSkill>();
		foreach (var configId in Singleton<ConfigManager>.Instance.AssistSkill.Configs.Keys) {
			// Deduplicates by index: if two config ids share an index, only the first creates an
			// entry.
			if (FindAssistSkill(configId) == null) {
				int index = AssistSkillConfig.GetIndex(configId);
				_assistSkillList.Add(new AssistSkill(index));
			}
		}
	}

	public override void OnLogin(bool isInit) {
		// Only a first-time login clears state; later logins keep levels and selection.
		if (!isInit) return;
		for (int i = 0; i < _assistSkillList.Count; i++) {
			_assistSkillList[i].Reset();
		}
		_selectedIds.Clear();
		_enabledAssistSkillList.Clear();
	}

	public override void OnStart(bool isInit) {
		if (!isInit) return;
		_isSystemUnlock = false;
		// Checks the unlock immediately instead of waiting for the next level record change.
		OnLevelRecordChanged();
	}

	public bool IsAssistSkillActived(int id) {
		AssistSkill assistSkill = GetAssistSkill(id);
		if (assistSkill == null || assistSkill.Level == 0) { return false; }
		return true;
	}

	public List<int> SelectedIds {
		get { return _selectedIds; }
		// Marks a skill IsUsed only when its current config id (from index and level) is selected,
		// so a selected id for another level of the same skill leaves it unused. The Skill list is
		// built in selection order, uses each skill's Enhance, and skips ids that lack a config or
		// a matching skill.
		private set {
			_selectedIds = value;
			for (int i = 0, max = _assistSkillList.Count; i < max; ++i) {
				var assistSkill = _assistSkillList[i];
				int configId = AssistSkillConfig.GetConfigId(assistSkill.Index, assistSkill.Level);
				assistSkill.IsUsed = _selectedIds.Contains(configId);
			}
			AssistSkillConfigs assistSkillConfigs = Singleton<ConfigManager>.Instance.AssistSkill;
			_enabledAssistSkillList.Clear();
			for (int i = 0; i < _selectedIds.Count; i++) {
				int assistSkillId = _selectedIds[i];
				AssistSkillConfig assistSkillConfig = assistSkillConfigs.GetConfigById(assistSkillId);
				if (assistSkillConfig == null) { continue; }
				// Matches by index, so a config id for any level finds the entry.
				AssistSkill assistSkill = GetAssistSkill(assistSkillId);
				if (assistSkill == null) { continue; }
				int skillId = assistSkillConfig.SkillId;
				_enabledAssistSkillList.Add(new Skill(skillId, assistSkill.Enhance));
			}
			if (SelectedAssistSkillChangedEvent != null) {
				SelectedAssistSkillChangedEvent();
			}
		}
	}

	public List<Skill> AssistSkills {
		get { return _enabledAssistSkillList; }
	}

	public List<AssistSkill> AssistSkillList {
		get { return _assistSkillList; }
	}

	/// <summary>
	/// Linear search comparing indices; any config id that maps to the same index returns the same
	/// entry.
	/// </summary>
	public AssistSkill FindAssistSkill(int id) {
		int index = AssistSkillConfig.GetIndex(id);
		for (int i = 0, max = _assistSkillList.Count; i < max; i++) {
			AssistSkill assistSkill = _assistSkillList[i];
			if (assistSkill.Index == index) return assistSkill;
		}
		return null;
	}

	public AssistSkill GetAssistSkill(int id) {
		AssistSkill assistSkill = FindAssistSkill(id);
		if (assistSkill == null && Global.DEBUG) {
			Debug.LogWarning(string.Format("Failed to find assist skill: {0}", id));
		}
		return assistSkill;
	}

	void OnInitGirlInfo() {
		UpdateAssistSkill();
	}

	void OnGirlInteract(GirlMgr.InteractType type, int girlId) {
		if (type == GirlMgr.InteractType.LoveUp) {
			UpdateAssistSkill();
		}
	}

	void OnGirlActivateNewFashion(int girlId, int fashionId) {
		UpdateAssistSkill();
	}

	void UpdateAssistSkill() {
		for (int i = 0, max = _assistSkillList.Count; i < max; i++) {
			AssistSkill assistSkill = _assistSkillList[i];
			int oldLevel = assistSkill.Level;
			assistSkill.UpdateState();
			// Fires only on the 0 to positive transition, not on later level increases.
			if (oldLevel == 0 && assistSkill.Level > 0 && OnAssistSkillActiveEvent != null) {
				OnAssistSkillActiveEvent(assistSkill.Id);
			}
		}
	}

	void OnLevelRecordChanged() {
		if (!_isSystemUnlock) {
			GameManager gameManager = Singleton<GameManager>.Instance;
			// The required level comes from the GirlSetting entry with id 1 and is compared with
			// the id GetLastLevelDifficultId returns for Normal difficulty.
			int id = 1;
			GirlSetting girlSetting = Singleton<ConfigManager>.Instance.GirlSetting.GetConfigById(id);
			int levelId = gameManager.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
			if (levelId >= girlSetting.NeedLevel) {
				_isSystemUnlock = true;
				gameManager.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.AssistSkill, true, 0);
			}
		}
	}

	public bool CanEnableAssistSkill(int skillId) {
		AssistSkill assistSkill = GetAssistSkill(skillId);
		if (assistSkill == null || assistSkill.Level == 0) { return false; }
		// Compares exact config ids, so a different level's id of an already selected skill is not
		// rejected here.
		if (_selectedIds.Contains(skillId)) { return false; }
		return true;
	}

	public void EnableAssistSkill(int skillId) {
		if (!CanEnableAssistSkill(skillId)) { return; }
		// Local selection stays unchanged until the server replies through
		// ResUpdateEnabledAssistSkill.
		ReqEnableAssistSkill(skillId);
	}

	public void DisableAssistSkill(int skillId) {
		if (!_selectedIds.Contains(skillId)) { return; }
		ReqDisableAssistSkill(skillId);
	}

	void ResUpdateEnabledAssistSkill(Message msg) {
		ResSkillAssistSkillMessage resAssistSkillMsg = msg as ResSkillAssistSkillMessage;
		// Assigns through the property setter so IsUsed flags, the enabled Skill list and the
		// change event are all refreshed.
		SelectedIds = resAssistSkillMsg.Info.GetId();
	}

	void ReqEnableAssistSkill(int skillId) {
		ReqGirlEnableAssistSkillMessage reqEnableAssistSkill = new ReqGirlEnableAssistSkillMessage();
		reqEnableAssistSkill.AssistSkill = skillId;
		Singleton<UnityNetWork>.Instance.SendMessage(reqEnableAssistSkill, false);
	}

	void ReqDisableAssistSkill(int skillId) {
		ReqGirlDisableAssistSkillMessage reqDisableAssistSkill = new ReqGirlDisableAssistSkillMessage();
		reqDisableAssistSkill.AssistSkill = skillId;
		Singleton<UnityNetWork>.Instance.SendMessage(reqDisableAssistSkill, false);
	}
}
