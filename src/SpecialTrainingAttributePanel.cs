/*
 * Shows the current character's name with the player level, its fight power, the gold cost of one
 * training (white when affordable, red when not) and one row plus one button per training buff.
 * Everything is redrawn when the panel starts opening. While the panel is open, it is also redrawn
 * on a character switch, on gold or VIP changes, on a level change of the current character, and
 * on training-info init when no training is running. Attribute rows are pooled: the template is
 * element 0, clones are added when more buffs arrive, and extra rows are hidden. Each row is
 * renamed to its index so the grid's custom sort can order the rows numerically.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class SpecialTrainingAttributePanel : MonoBehaviour
{
    public UILabel      nameLabel;
    public UILabel      fightPowerLabel;
    public UILabel      costGoldNum;

    public UIGrid       attributeItemGrid;
    public TrainingAttributeItem     templateAttributeItem;
    /// <summary>
    /// Row pool whose element 0 is the inactive template itself; the pool only grows, and rows past
    /// the current buff count are hidden, not destroyed.
    /// </summary>
    List<TrainingAttributeItem> _trainingAttributeList;

    /// <summary>
    /// Inspector-assigned and never resized: buttons past the buff count are hidden, and buffs past
    /// the button count get no button.
    /// </summary>
    public List<TrainingBtnItem> _trainingBtnList;

    OpenClosePanel      _openClose;

    /// <summary>
    /// Read from the main player on every access, not cached, so each handler sees the latest
    /// selection.
    /// </summary>
    public static int CurCharacter
    {
        get
        {
            return Singleton<GameManager>.Instance.MainPlayer.CurCharacter;
        }
    }

    #region 系统函数
    /// <summary>
    /// If any binding is missing, it only logs (in debug builds) and returns before subscribing to
    /// anything, so the panel then never refreshes.
    /// </summary>
    void Awake()
    {
        if (attributeItemGrid == null ||
            templateAttributeItem == null ||
            nameLabel == null ||
            fightPowerLabel == null ||
            costGoldNum == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("SpecialTrainingAttributePanel bind error");
            return;
        }

        // Must run before any update, since UpdateTrainingAttributeInfo relies on the pool being
        // created and seeded with the template.
        InitAttributeItemInfo();

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainPlayer.OnCurCharacterChangedEvent += OnCurCharacterChanged;
        gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gameMgr.MainPlayer.OnCharacterAttributeChangedEvent += OnCharacterAttributeChanged;
        gameMgr.SpecialTrainingMgr.OnInitCharacterTrainingInfoEvent += OnInitCharacterTrainingInfo;
    }
    #endregion

    #region 内部函数
    void InitAttributeItemInfo()
    {
        templateAttributeItem.gameObject.SetActive(false);
        _trainingAttributeList = new List<TrainingAttributeItem>();
        _trainingAttributeList.Add(templateAttributeItem);
        attributeItemGrid.sorting = UIGrid.Sorting.Custom;
        attributeItemGrid.onCustomSort = SortItem;
    }

    /// <summary>
    /// Removes the four manager subscriptions made in Awake; the whole step is skipped when the
    /// GameManager singleton returns null.
    /// </summary>
    void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnCurCharacterChangedEvent -= OnCurCharacterChanged;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameMgr.MainPlayer.OnCharacterAttributeChangedEvent -= OnCharacterAttributeChanged;
            gameMgr.SpecialTrainingMgr.OnInitCharacterTrainingInfoEvent -= OnInitCharacterTrainingInfo;
        }
    }
    #endregion

    #region 事件处理函数
    void OnOpenStart(object param)
    {
        // 更新花费信息
        UpdateBaseInfo();
        // 更新培养属性信息
        UpdateTrainingAttributeInfo();
        UpdateTrainingButtonInfo();
    }

    /// <summary>
    /// Like the other change handlers, this returns while the panel is closed; OnOpenStart redraws
    /// everything on the next open, so nothing is lost.
    /// </summary>
    void OnCurCharacterChanged(int charId)
    {
        if (!_openClose.IsOpened)
            return;
        // 更新花费信息
        UpdateBaseInfo();
        // 更新培养属性信息
        UpdateTrainingAttributeInfo();
        UpdateTrainingButtonInfo();
    }

    void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (!_openClose.IsOpened)
            return;
        // Only these two attribute types are handled; gold decides the cost label colour.
        if (type == PlayerAttributeType.VipLevel || type == PlayerAttributeType.Gold)
            UpdateBaseInfo();
    }

    void OnCharacterAttributeChanged(Character character, int changeType)
    {
        if (!_openClose.IsOpened)
            return;
        // 非当前角色，不处理
        if (character.Info.CharId != CurCharacter || (changeType & (int)CharacterInfo.Type.Level) == 0)
            return;
        UpdateBaseInfo();
    }

    void OnInitCharacterTrainingInfo()
    {
        if (!_openClose.IsOpened)
            return;
        SpecialTrainingMgr mgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        // During a running training this panel leaves the init event alone; the box panel handles
        // exactly that case.
        if (mgr.IsTraining)
            return;
        // 更新花费信息
        UpdateBaseInfo();
        // 更新培养属性信息
        UpdateTrainingAttributeInfo();
        UpdateTrainingButtonInfo();
    }
    #endregion

    #region 内部函数
    void UpdateBaseInfo()
    {
        int charId = CurCharacter;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        MainPlayer player = gameMgr.MainPlayer;
        Character character = player.GetCharacterById(charId);

        // 角色升级解锁
        if (character == null || !character.IsUnlocked) return;

        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        CharacterConfig c = configMgr.Character.GetConfigById(charId);
        // Shared builder, so it is cleared before each use, and ToString copies the text out
        // before the next Clear.
        StringBuilder str = Global.defaultStringBuilder;
        str.Clear();
        nameLabel.text = str.AppendFormat(LanUtil.GetLanStr(2450), LanUtil.GetLanStr(c.Name), player.PlayerInfo.PlayerLevel).ToString();
        str.Clear();
        fightPowerLabel.text = str.AppendFormat(LanUtil.GetLanStr(2449), Mathf.CeilToInt(character.FightAbility)).ToString();
        // The cost always comes from setting id 1, whatever character is selected.
        SpecialTrainingSetting setting = configMgr.SpecialTrainingSetting.GetConfigById(1);
        costGoldNum.text = string.Format(LanUtil.GetLanStr(5910), setting.Money);
        // For example, with a cost of 500, gold 500 shows white and gold 499 shows red.
        costGoldNum.color = player.PlayerInfo.Gold >= setting.Money ? Color.white : Color.red;
    }

    void UpdateTrainingAttributeInfo()
    {
        int charId = CurCharacter;
        SpecialTrainingMgr specialTrainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        CharacterTraining charTraining = specialTrainingMgr.GetCharcterTraining(charId);
        if (charTraining == null) 
            return;
        List<TrainingBuffInfo> buffInfoList = charTraining.BuffInfoList;
        // 实例化所需数量
        int sizeVal = Mathf.Abs(_trainingAttributeList.Count - buffInfoList.Count);
        if (_trainingAttributeList.Count < buffInfoList.Count)
        {
            Transform templeTrans = templateAttributeItem.transform;
            Transform itemGridTrans = attributeItemGrid.transform;
            for (int i = 0; i < sizeVal; ++i)
            {
                // The template is inactive, so clones start inactive until the loop below
                // activates them; after re-parenting under the grid, scale and local rotation are
                // reset to match the template.
                TrainingAttributeItem item = Object.Instantiate(templateAttributeItem, templeTrans.position, templeTrans.rotation) as TrainingAttributeItem;
                Transform transTmp = item.transform;
                transTmp.parent = itemGridTrans;
                transTmp.localScale = Vector3.one;
                transTmp.localRotation = templeTrans.localRotation;
                _trainingAttributeList.Add(item);
            }
        }

        TrainingAttributeItem curItem;
        for (int i = 0; i < _trainingAttributeList.Count; ++i)
        {
            curItem = _trainingAttributeList[i];
            // Surplus rows are hidden so they can be reused when a character with more buffs is
            // shown.
            if (i >= buffInfoList.Count)
            {
                curItem.gameObject.SetActive(false);
                continue;
            }
            curItem.gameObject.SetActive(true);
            curItem.UpdateAttribute(charId, buffInfoList[i]);
            // The index name is what SortItem parses to order the rows in the grid.
            curItem.gameObject.name = i.ToString();
        }
        // Asks the NGUI grid to lay the rows out again after activation changes.
        attributeItemGrid.repositionNow = true;
    }

    void UpdateTrainingButtonInfo()
    {
        int charId = CurCharacter;
        SpecialTrainingMgr specialTrainingMgr = Singleton<GameManager>.Instance.SpecialTrainingMgr;
        CharacterTraining charTraining = specialTrainingMgr.GetCharcterTraining(charId);
        if (charTraining == null) 
            return;
        List<TrainingBuffInfo> buffInfoList = charTraining.BuffInfoList;
        TrainingBtnItem curItem;
        for (int i = 0; i < _trainingBtnList.Count; ++i)
        {
            curItem = _trainingBtnList[i];
            if (i >= buffInfoList.Count)
            {
                curItem.gameObject.SetActive(false);
                continue;
            }
            curItem.gameObject.SetActive(true);
            curItem.UpdateTrainingInfo(charId, buffInfoList[i]);
            curItem.gameObject.name = i.ToString();
        }
    }
    #endregion

    #region 静态函数
    /// <summary>
    /// Compares the children by their names parsed as integers, so "10" sorts after "9"; a
    /// non-numeric name makes Convert.ToInt32 throw a FormatException.
    /// </summary>
    static int SortItem(Transform a, Transform b)
    {
        int indexA = System.Convert.ToInt32(a.name);
        int indexB = System.Convert.ToInt32(b.name);
        return indexA.CompareTo(indexB);
    }
    #endregion

    #region 按键响应函数
    /// <summary>
    /// Does nothing if the selector is already open; a new selection comes back through
    /// OnCurCharacterChanged.
    /// </summary>
    public void ShowSelectCharacterPanel()
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.IsPanelOpend(PanelType.CharacterSelectPanel))
            return;  
        uiMgr.OpenPanel(PanelType.CharacterSelectPanel, false, null, null);
    }
    #endregion
}
