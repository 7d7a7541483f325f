/*
 * Shows a before-and-after summary when the main player's fight ability changes with flag value 2
 * set. It opens the panel through the required OpenClosePanel and plays the one-time effect. On a
 * main level this happens at once; elsewhere it happens after delayOpen seconds of unscaled time.
 * When opening starts, the text is filled by comparing config entry level-1 with level, and the
 * fight ability remembered from the last fill with the current one. A pending delay timer is
 * cancelled before a new one is made, and again when the object is destroyed.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LevelUpPanel : MonoBehaviour {

    /// <summary>
    /// Seconds, in unscaled time, to wait before opening when the change happens outside a main
    /// level.
    /// </summary>
    public float delayOpen = 2f;

	private OpenClosePanel _openClosePanel;
	
	public UILabel labPreLevel;
	public UILabel labPreMaxCharacterLevel;
	public UILabel labPreMaxHealth;
	public UILabel labPreFightAbility;
	public UILabel labCurLevel;
	public UILabel labCurMaxHealth;
	public UILabel labCurMaxCharacterLevel;
	public UILabel labCurFightAbility;

	public UIWidget newSystemBackground;
	public NewSystem newSistem;

    public OneTimeEffect levelUpEffect;
	
	private TimerEvent _delayTimer;
	
	/// <summary>
	/// Fight ability, rounded up, shown as the "previous" value. It is set in Awake and refreshed
	/// at the end of each UpdateText, so the next open compares against the value shown last.
	/// </summary>
	private int _preFightAbility;
	
	private void Awake()
	{
		if (labPreLevel == null || labCurFightAbility == null || labCurLevel == null || labCurMaxHealth == null || labPreFightAbility == null || labPreMaxCharacterLevel == null || labPreMaxHealth == null || labCurMaxCharacterLevel == null || newSystemBackground == null || levelUpEffect == null) {
			if (Global.DEBUG) {
				Debug.LogError("LevelUpPanel component not bind!");
			}
		}

		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		
		GameManager gameMgr = GameManager.Instance;

		MainPlayer mainPlayer = gameMgr.MainPlayer;
		mainPlayer.OnFightAbilityChangedEvent += OnFightAbilityChanged;
		
		// Rounded up, so 1234.2 becomes 1235, the same way UpdateText shows the current value.
		_preFightAbility = Mathf.CeilToInt(mainPlayer.FightAbility);
	}
	
	private void OnDestroy()
	{
		if (_openClosePanel != null) {
			_openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}

		GameManager gameMgr = GameManager.Instance;
		if (gameMgr != null) {
			gameMgr.MainPlayer.OnFightAbilityChangedEvent -= OnFightAbilityChanged;
		}

		TimerEventMgr timerMgr = TimerEventMgr.Instance;
		if (timerMgr != null && _delayTimer != null) {
			timerMgr.Cancel(_delayTimer);
			_delayTimer = null;
		}
	}
	
	private void PlayLevelUpEffect()
	{
		// A delayed call may still be queued when this runs directly on a main level; cancelling
		// it stops the panel from opening and the effect from playing a second time.
		if (_delayTimer != null) {
			TimerEventMgr.Instance.Cancel(_delayTimer);
			_delayTimer = null;
		}

		OpenLevelUpPanel();
		levelUpEffect.PlayEffect();
	}
	
	private void OpenLevelUpPanel()
	{
		_openClosePanel.Open();
	}
	
	private void OnFightAbilityChanged(int changeType)
	{
		// Only flag value 2 triggers; for example 3 or 6 pass, while 1 or 4 return here.
		if ((changeType & 2) == 0) {
			return;
		}
		
		if (LevelManager.Instance.IsMainLevel) {
			PlayLevelUpEffect();
		} else {
			if (_delayTimer != null) {
				TimerEventMgr.Instance.Cancel(_delayTimer);
				_delayTimer = null;
			}
			// Unscaled time lets the delay run out even when the game's time scale is slowed or
			// stopped.
			_delayTimer = TimerEventMgr.Instance.Add(delayOpen, PlayLevelUpEffect, TimeType.Unscaled);
		}
	}
	
	private void UpdateText()
	{
		MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
		 
		int level = mainPlayer.PlayerInfo.PlayerLevel;
		
		// Level entries are looked up by id, so a player at level 5 shows entry 4 in the previous
		// column and entry 5 in the current one.
		PlayerLevelConfig levelInfo = ConfigManager.Instance.LevelConfig.GetConfigById(level - 1);
		 
		labPreLevel.text = string.Format(LanUtil.GetLanStr(2419), level - 1);
		labPreMaxHealth.text = string.Format(LanUtil.GetLanStr(2420), levelInfo.MaxEnergy);
		labPreMaxCharacterLevel.text = string.Format(LanUtil.GetLanStr(2421), level - 1);
		labPreFightAbility.text = string.Format(LanUtil.GetLanStr(1032), _preFightAbility);
		 
		levelInfo = ConfigManager.Instance.LevelConfig.GetConfigById(level);
		 
		labCurLevel.text = string.Format(LanUtil.GetLanStr(2419), level);
		labCurMaxHealth.text = string.Format(LanUtil.GetLanStr(2420), levelInfo.MaxEnergy);
		labCurMaxCharacterLevel.text = string.Format(LanUtil.GetLanStr(2421), level);
		labCurFightAbility.text = string.Format(LanUtil.GetLanStr(1032), Mathf.CeilToInt(mainPlayer.FightAbility));
		
		// Stored after display so the next level-up shows this value as its previous fight
		// ability.
		_preFightAbility = Mathf.CeilToInt(mainPlayer.FightAbility);
	}

	private void OnPanelStartOpen(object param)
	{
		// Runs when opening starts, so the texts are filled before the panel becomes visible.
		UpdateNewFunctionPanelType();
		
		UpdateText();
	}

	private void UpdateNewFunctionPanelType()
	{
		SystemType newUnlockType = GameManager.Instance.SystemUnLockMgr.GetCurUnlockSystem();
		if (newUnlockType != SystemType.None)
			newSistem.SetText(newUnlockType);
		// The background is hidden when nothing is newly unlocked; SetText is called only for a
		// real system type, so otherwise the label keeps its old text.
		newSystemBackground.gameObject.SetActive(newUnlockType != SystemType.None);

	}
	
	public void ClosePanel()
	{
        _openClosePanel.Close(); 
	}
}
