/*
 * Shows the selected character's header: name, growth stars, portrait and type icon, plus the
 * fight power when unlocked or a lock info panel when locked. RefreshUI receives the id from the
 * attribute panel and stores it. MainPlayer's attribute-changed event then animates the fight
 * power for that same id through TextRoll. _preFightAbility carries the last displayed value
 * between the static label update and each roll.
 */
using UnityEngine;
using System.Text;

///<sumary>
///角色头像面板
///</sumary>
public class CharacterAvataPanel : MonoBehaviour
{
    public UILabel nameLbl;                        //角色名
    public PortraitController portraitController;  //角色显示模型控制器
    public UILabel fightPowerLabel;                //角色战斗力标签
    public TextRoll fightPowerRoll;                //战斗力滚动
    public CharacterTypeIcon characterType;
    public GrowthLevelStars growthLevelStars;

    public OpenClosePanel lockInfoPanel;            //解锁信息面板

    int _charId;                //角色Id

    /// <summary>
    /// Fight ability as last displayed; it is the start value of the next roll and is overwritten
    /// after every update.
    /// </summary>
    float _preFightAbility;
    /// <summary>
    /// Passed through to TextRoll.UpdateAttibute on every roll.
    /// </summary>
    public float increaseSpeed = 1f;
    #region UnityEvent

    void Awake()
    {
        
        // Warning only, and only when Global.DEBUG is set; Awake still binds the attribute event.
        if (nameLbl == null ||
            portraitController == null ||
            fightPowerLabel == null ||
            fightPowerRoll == null ||
            growthLevelStars == null ||
            lockInfoPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("CharacterAvataPanel bind error");
        }
        BindEvent();
    }
    void OnDestroy()
    {
        UnBindEvent();
    }
    #endregion

    //刷新界面
    public void RefreshUI(int charId)      
    {
        //若而该物体则直接返回
        if (gameObject.activeInHierarchy == false) return;

        // Assigned only while active, so a call made while hidden leaves the previous id in place
        // for later attribute events.
        _charId = charId;

        //找到主角和角色实例
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        Character character = player.GetCharacterById(_charId);     

        //找到对应的角色配置表
        ConfigManager cfgMgr = Singleton<ConfigManager>.Instance;
        CharacterConfig chaCfg = cfgMgr.Character.GetConfigById(_charId);

        nameLbl.text = LanUtil.GetLanStr(chaCfg.Name);  //名字
        growthLevelStars.SetGrowthLevelStar(character.GrowthLevel); //五角星展示角色进阶
        portraitController.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, chaCfg.ResourceId, character.Stage, 0, !character.IsUnlocked);//角色显示

        fightPowerLabel.gameObject.SetActive(character.IsUnlocked);        //角色战斗力

        // For a locked character the power label stays hidden and the lock info panel opens with
        // the id; for an unlocked one the label is set without animation and the lock info closes.
        if (character.IsUnlocked)   //角色已解锁
        {
            UpdateFightPowerLabel();

            lockInfoPanel.Close(false);
        }
        else
        {
            lockInfoPanel.Open(false, _charId, null);
        }

        characterType.UpdateCharacterTypeInfo(_charId);

    }

    //更新战斗力标签
    void UpdateFightPowerLabel()
    {
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_charId);
        if (character.IsUnlocked == false) return;
        // Uses the shared global builder, so it is cleared first and its text is taken
        // immediately.
        StringBuilder stringBulider = Global.defaultStringBuilder;
        stringBulider.Clear();
        // Fight ability is rounded up for display, e.g. 1234.2 shows as 1235.
        fightPowerLabel.text = stringBulider.AppendFormat( LanUtil.GetLanStr(2449), Mathf.CeilToInt( character.FightAbility ) ).ToString();
        // Stores the unrounded value; the next roll rounds it up again as its start.
        _preFightAbility = character.FightAbility;
    }

    void UpdateFightPowerRoll()
    {
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_charId);
        // Animates from the previous ceiling to the new one, e.g. going from 1200.5 to 1250.1
        // rolls from 1201 to 1251, with the same localized format as the static label.
        fightPowerRoll.UpdateAttibute(Mathf.CeilToInt( character.FightAbility), LanUtil.GetLanStr(2449), increaseSpeed, Mathf.CeilToInt( _preFightAbility ));
        _preFightAbility = character.FightAbility;
    }

    //角色属性改变
    void OnCharacterAttributeChanged(Character character, int type)
    {
        // Events arrive for every character and while hidden; only those for the shown id on an
        // active panel start a roll.
        if (gameObject.activeInHierarchy == false) return;
        if (character.Info.CharId != _charId) return;
        UpdateFightPowerRoll();
    }

    #region bind evevnt fuction

    /// <summary>
    /// Subscribed for the object's whole lifetime, so the handler also fires while hidden and
    /// relies on its activeInHierarchy check.
    /// </summary>
    void BindEvent()
    {
        Singleton<GameManager>.Instance.MainPlayer.OnCharacterAttributeChangedEvent += OnCharacterAttributeChanged;    //角色属性改变
    }

    void UnBindEvent()
    {
        // Uses Unity object truthiness, which is false once the GameManager has been destroyed.
        if (Singleton<GameManager>.Instance)
        {
            Singleton<GameManager>.Instance.MainPlayer.OnCharacterAttributeChangedEvent -= OnCharacterAttributeChanged;
        }
    }
    #endregion
}
