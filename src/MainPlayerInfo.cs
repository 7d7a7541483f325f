/*
 * Main-screen player card showing power, level, VIP level, name, experience bar and the head of
 * the fighting character. Awake subscribes to changes from MainPlayer, Mission, VipMgr and the
 * game-start event, and OnDestroy removes each of these. Start does the first full fill, and a
 * game-start event with isInit true fills it again. After that, each event updates only its own
 * part of the card. Buttons open the VIP, energy tip and self-view panels, and a configured URL.
 */
using UnityEngine;

/// <summary>
/// 玩家信息
/// </summary>
public class MainPlayerInfo : MonoBehaviour {
    public UILabel labPower;             //玩家战斗力
    public UILabel labLevel;             //玩家等级
    public UILabel labVip;               //Vip等级
    public UILabel labPlayerName;        //玩家名字
    public UISprite expProgressBar;      //经验进度条
    public CharacterHeadIcon headIcon;   //玩家头像
    public UILabel labExp;               //经验文本
    public UIButton fbButton;            //face book 按钮
    public string url;                   //face book 网址

    /// <summary>
    /// The character whose head is shown, used to filter character-change events.
    /// </summary>
    private int _curCharId;              //玩家头像的人物id
    void Awake()
    {
        // A missing binding is only logged in debug builds; Awake does not stop.
        if(labPower == null || labLevel == null || labVip == null || 
            labPlayerName == null || expProgressBar == null || headIcon == null ||
            labExp == null || fbButton == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("MainPlayerInfo component not bind");
            }
        }

        GameManager gameMgr = GameManager.Instance;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.MainPlayer.OnCharacterNameChangedEvent += OnCharacterNameChangedEvent;
        gameMgr.MainPlayer.OnFightAbilityChangedEvent += OnFightAbilityChange;
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameMgr.Mission.OnFightingCharacterChangedEvent += OnFightingCharacterChanged;
        gameMgr.VipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
        // Game start triggers a full refresh, but only when the event reports isInit.
        gameMgr.GameStartEvent += OnGameStart;

        // The button is activated here and, when clicked, opens the url field.
        if(fbButton != null)
        {
            fbButton.gameObject.SetActive(true);
            EventDelegate.Add(fbButton.onClick, OpenFaceBookURL);
        }
    }

    /// <summary>
    /// Fills the card on the first frame; OnGameStart can fill it again later.
    /// </summary>
    void Start()
    {
        InitPlayerInfo();
    }

    void OnDestroy()
    {
        // Unsubscribes only while GameManager still exists during teardown.
        GameManager gameMgr = GameManager.Instance;
        if(gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.MainPlayer.OnCharacterNameChangedEvent -= OnCharacterNameChangedEvent;
            gameMgr.MainPlayer.OnFightAbilityChangedEvent -= OnFightAbilityChange;
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameMgr.Mission.OnFightingCharacterChangedEvent -= OnFightingCharacterChanged;
            gameMgr.VipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
            gameMgr.GameStartEvent -= OnGameStart;
        }
    }

    private void OnGameStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        
        InitPlayerInfo();
    }

    private void OnFightingCharacterChanged(int charId)
    {
        UpdateHead(charId);
    }

    private void OnFightAbilityChange(int type)
    {
        UpdatePlayerFightAbility();
    }

    /// <summary>
    /// 初始化玩家信息
    /// </summary>
    private void InitPlayerInfo()
    {
        GameManager gameMgr = GameManager.Instance;
        MainPlayer mainPlayer = gameMgr.MainPlayer;
        PlayerBaseInfo info = mainPlayer.PlayerInfo;

        // Power, level, VIP, name and experience are filled in this order; the head is filled
        // last.
        UpdatePlayerFightAbility();
        labLevel.text = string.Format(LanUtil.GetLanStr(4101), info.PlayerLevel);
        labVip.text = info.VipLevel.ToString();

        UpdatePlayerName();
        UpdatePlayerLevel();

        int fightingChar = gameMgr.Mission.FightingCharacter;
        // A fighting character of 0 leaves the head as it was.
        if (fightingChar != 0)
        {
            UpdateHead(fightingChar);
        }
    }

    private void UpdateHead(int characterId)
    {
        _curCharId = characterId;
        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
        Character character = mainPlayer.GetCharacterById(characterId);
        // The head reflects the character's current stage and growth level, so stage or growth
        // changes call this again.
        headIcon.UpdateHead(characterId, character.Stage, character.GrowthLevel, true);
    }

    /// <summary>
    /// 玩家属性值发生变化时的回调处理函数
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        // Only level and experience changes affect this card; all other attribute types are
        // ignored.
        switch(type)
        {
            case PlayerAttributeType.PlayerLevel:
            case PlayerAttributeType.Exp:
                UpdatePlayerLevel();
            break;
        }
    }

    //玩家职业名称发生变化的回调函数
    private void OnCharacterNameChangedEvent(string newName, string oldName)
    {
        UpdatePlayerName();
    }

    /// <summary>
    /// 更新玩家对战力信息
    /// </summary>
    private void UpdatePlayerFightAbility()
    {
        MainPlayer player = GameManager.Instance.MainPlayer;
        float fightAbility = player.FightAbility;
        // Power is rounded up, so 1234.2 shows as 1235.
        int power = Mathf.CeilToInt(fightAbility);
        labPower.text = power.ToString();
    }

    /// <summary>
    /// 更新玩家名字
    /// </summary>
    private void UpdatePlayerName()
    {
        GameManager gameMgr = GameManager.Instance;
        PlayerBaseInfo info = gameMgr.MainPlayer.PlayerInfo;
        labPlayerName.text = info.PlayerName.ToString();
    }

    /// <summary>
    /// 更新玩家等级信息
    /// </summary>
    private void UpdatePlayerLevel()
    {
        MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
        PlayerBaseInfo info = mainPlayer.PlayerInfo;
        int exp = info.Exp;
        int lvl = info.PlayerLevel;
        PlayerLevelConfigs configs = ConfigManager.Instance.LevelConfig;

        int maxLevel = ConfigManager.Instance.GlobalSetting.GetConfigById(1).MaxPlayerLevel;

        // Stays 1 at max level, so the bar is full there. It also stays 1 when the level config is
        // missing.
        float rate = 1f;
        if (lvl >= maxLevel)
        {
            // At or above the max level, the experience text is hidden.
            labExp.gameObject.SetActive(false);
        }
        else
        {
            PlayerLevelConfig config = configs.GetConfigById(lvl);
            if (config != null)
            {
                // Fill is experience over the level's required experience; 150 of 600 gives 0.25.
                rate = (exp / (float)config.Exp);
                labExp.text = string.Format(LanUtil.GetLanStr(1004), exp, config.Exp);
            }
            else if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("can't find PlayerLevelConfig:{0}", lvl));
            }
            // The label is shown even when the config was not found, and it then keeps its earlier
            // text.
            labExp.gameObject.SetActive(true);
        }

        expProgressBar.fillAmount = rate;
        // The level label is rewritten here so that level-up events update it without a full
        // refresh.
        labLevel.text = string.Format(LanUtil.GetLanStr(4101), info.PlayerLevel);
    }

    /// <summary>
    /// 防止命名变更
    /// </summary>
    public void ShowEnergyTip()
    {
        // Opens the energy tip panel through UIManager; HideEnergyTip below closes it.
        UIManager.Instance.OpenPanel(PanelType.EnergyTipsPanel);
    }

    /// <summary>
    /// 防止命名变更
    /// </summary>
    public void HideEnergyTip()
    {
        UIManager.Instance.ClosePanel(PanelType.EnergyTipsPanel);
    }


    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        // Changes to characters other than the one shown are ignored.
        if(character.Info.CharId != _curCharId)
        {
            return;
        }

        // Only stage-up and growth changes redraw the head, since those are the values passed to
        // UpdateHead.
        if(type == CharacterChangedType.StageUp || type == CharacterChangedType.ExceedGrowth)
        {
            UpdateHead(_curCharId);
        }
    }

    private void OnVipBaseInfoChange(VipMgr.VipAttributeType vipChangedType)
	{
		// Reads the level from VipMgr instead of PlayerInfo, whichever attribute changed.
		labVip.text = GameManager.Instance.VipMgr.CurVipLv.ToString ();
	}

    public void OpenVipPanel()
    {
        UIManager.Instance.OpenPanel(PanelType.VipPanel);
    }

    public void ViewSelfPlayerInfo()
    {
        GameManager gameMgr = GameManager.Instance;
        long playerId = gameMgr.MainPlayer.PlayerInfo.PlayerId;

        // Opens the player viewer for the local player's own id through a SelfViewer.
        gameMgr.ViewPlayerMgr.ViewPlayerInfo(new SelfViewer(playerId));
    }

    private void OpenFaceBookURL()
    {
        // Opens whatever is set in the url field.
        Application.OpenURL(url);
    }
}
