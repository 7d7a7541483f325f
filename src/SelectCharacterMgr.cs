/*
 * Keeps a SelectCharacter entry for each non-hidden character config and drives a character
 * picker. An Init overload sets the show mode, single or multi selection and the rarity quota,
 * restores used and hp state from the caller, sorts the list and reapplies the preselection.
 * MainPlayer events keep unlock state, stage, growth and piece progress in step and re-sort the
 * list. SelectCharacter and UnselectCharacter maintain _selectedList, a count of selected
 * characters of SuperAwaken rarity or above and, in multi mode, the Limit state that blocks the
 * remaining characters once a quota is full. The UI follows all of this through the callback
 * events.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Per-character picker state. _state is Select, UnSelect or Limit; Limit is derived only from the
/// two exceed flags, so the State setter refuses to enter or leave it.
/// </summary>
public class SelectCharacter
{
    private int _charId;

    private int _headPotrait;

    private bool _isUnlock;
    private int _stageLevel;
    private int _growthLevel;
    private float _chipProgress;

    public CharacterExtra Extra;

    private SelectState _state;

    private bool _isExceedMaxSelectCount;

    private bool _isExceedRarityCharacterMaxSelectCount;

    public SelectCharacter(int charId, int headPotrait, bool isUnlock, int stageLevel, int growthLevel, float chipProgress, CharacterExtra extra)
    {
        _charId = charId;
        _headPotrait = headPotrait;
        _isUnlock = isUnlock;
        _stageLevel = stageLevel;
        _growthLevel = growthLevel;
        _chipProgress = chipProgress;
        Extra = extra;
    }

    public CharacterRarity Rarity
    {
        get
        {
            CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(_charId);
            // The config's GrowthLevel is cast directly to CharacterRarity; this is separate from
            // the mutable _growthLevel field.
            return (CharacterRarity)config.GrowthLevel;
        }
    }

    public int RoleGrade
    {
        get
        {
            CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(_charId);
            return config.RoleGrade;
        }
    }

    public bool IsValid
    {
        get
        {
            // Reads the manager's current show type, so validity changes whenever Init switches
            // mode.
            SelectCharacterShowType type = Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType;
            if (type == SelectCharacterShowType.Normal)
            {
                // In Normal mode locked characters stay valid; in every other mode they must also
                // be unlocked.
                return !Extra.isUsed;
            }
            else
            {
                return !Extra.isUsed && IsUnlock;
            }
        }
    }

    public bool IsSelectable
    {
        get
        {
            // Limit, meaning a full quota, blocks selection even for a valid character.
            return _state != SelectState.Limit && IsValid;
        }
    }

    public SelectState State
    {
        get
        {
            return _state;
        }
        set
        {
            // Limit changes only through the two exceed flags and UpdateLimitState; a direct
            // assignment is logged in debug builds and ignored.
            if (value == SelectState.Limit || _state == SelectState.Limit)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("{0} Limit state {1}, {2} can't be set directly!", _charId, _state, value));
                }
                return;
            }

            if (_state == value)
            {
                return;
            }

            _state = value;
        }
    }

    public bool IsExceedMaxSelectCount
    {
        get
        {
            return _isExceedMaxSelectCount;
        }
        set
        {
            // Selected characters never receive quota flags, so the characters filling a quota
            // stay in Select.
            if (_state == SelectState.Select)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("{0} is selected can't set max select count limit {1}!", _charId, value));
                }
                return;
            }

            if (_isExceedMaxSelectCount == value)
            {
                return;
            }

            _isExceedMaxSelectCount = value;
            UpdateLimitState();
        }
    }

    public bool IsExceedRarityCharacterMaxSelectCount
    {
        get
        {
            return _isExceedRarityCharacterMaxSelectCount;
        }
        set
        {
            if (_state == SelectState.Select)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("{0} is selected can't set rarity character max select count limit {1}!", _charId, value));
                }
                return;
            }

            if (_isExceedRarityCharacterMaxSelectCount == value)
            {
                return;
            }

            _isExceedRarityCharacterMaxSelectCount = value;
            UpdateLimitState();
        }
    }

    private void UpdateLimitState()
    {
        // Either flag alone gives Limit. Clearing the last one returns the character to UnSelect,
        // never to Select.
        if (_isExceedMaxSelectCount || _isExceedRarityCharacterMaxSelectCount)
        {
            _state = SelectState.Limit;
        }
        else
        {
            _state = SelectState.UnSelect;
        }
    }

    public void Clear()
    {
        // Resets player progress and battle extras after logout; the id and portrait, which come
        // from config, are kept.
        _isUnlock = false;
        _stageLevel = 0;
        _growthLevel = 0;
        _chipProgress = 0;
        Extra.isUsed = false;
        Extra.hp = 1.0f;
        Extra.state = CharacterExtraState.None;
        _state = SelectState.UnSelect;

        _isExceedMaxSelectCount = false;
        _isExceedRarityCharacterMaxSelectCount = false;
    }

    public int CharId
    {
        get
        {
            return _charId;
        }
        set
        {
            _charId = value;
        }
    }

    public int HeadPotrait
    {
        get
        {
            return _headPotrait;
        }
        set
        {
            _headPotrait = value;
        }
    }

    public bool IsUnlock
    {
        get
        {
            return _isUnlock;
        }
        set
        {
            _isUnlock = value;
        }
    }

    public float ChipProgress
    {
        get
        {
            return _chipProgress;
        }
        set
        {
            _chipProgress = value;
        }
    }

    public int StageLevel
    {
        get
        {
            return _stageLevel;
        }
        set
        {
            _stageLevel = value;
        }
    }

    public int GrowthLevel
    {
        get
        {
            return _growthLevel;
        }
        set
        {
            _growthLevel = value;
        }
    }
}

public class SelectCharacterMgr : GameSystem
{
    /// <summary>
    /// Id orders unlocked characters by ascending id; FightAbility orders them by role grade, then
    /// fight ability, both descending.
    /// </summary>
    public enum SortingMode
    {
        Id = 0,
        FightAbility,
        Count,
    }

    //最大多选限制
    public const int MAX_MULTISELECT = 3;

    public event Callback InitSelectCharacterListEvent;

    public event Callback<SelectCharacter> SelectCharacterInfoChangedEvent;
    /// <summary>
    /// 已选择英雄状态发生改变
    /// </summary>
    public event Callback<int, SelectState> SelectCharacterChangedEvent;
    /// <summary>
    /// 超出多选限制
    /// </summary>
    public event Callback ExceedMultiSelectLimitChangedEvent;
    /// <summary>
    /// 锁链特殊的选择确认
    /// </summary>
    public event Callback<int> SelectionConfirmedEvent;

    private SelectCharacterShowType _showType;
    /// <summary>
    /// Number of ids in _selectedList whose Rarity is SuperAwaken or higher; it is raised and
    /// lowered together with the list.
    /// </summary>
    private int _selectedRarityCharacterCount;

    private List<SelectCharacter> _characterList = new List<SelectCharacter>();
    /// <summary>
    /// Holds the same SelectCharacter objects as _characterList for lookup by CharId; only the list
    /// carries the sort order.
    /// </summary>
    private Dictionary<int, SelectCharacter> _characterDic = new Dictionary<int, SelectCharacter>();
    private List<CharacterExtra> _defaultFilterList = new List<CharacterExtra>();
    /// <summary>
    /// Ids in selection order; Selected reads the first one.
    /// </summary>
    private List<int> _selectedList = new List<int>();

    private SortingMode _curSortingMode = SortingMode.FightAbility;
    public SortingMode CurSortingMode
    {
        get
        {
            return _curSortingMode;
        }
        set
        {
            if (_curSortingMode == value)
            {
                return;
            }

            _curSortingMode = value;
            // Changing the mode re-sorts at once and raises InitSelectCharacterListEvent so
            // listeners rebuild from the new order.
            _characterList.Sort(SortCharacter);
            if (InitSelectCharacterListEvent != null)
            {
                InitSelectCharacterListEvent();
            }
        }
    }

    public SelectCharacterShowType ShowType
    {
        get
        {
            return _showType;
        }
        private set
        {
            if (_showType != value)
            {
                _showType = value;
            }
        }
    }

    private bool _isSingleSelect = true;
    public bool IsSingleSelect
    {
        get
        {
            return _isSingleSelect;
        }
    }

    public List<SelectCharacter> CharacterList
    {
        get
        {
            return _characterList;
        }
    }

    public List<CharacterExtra> DefaultFilterList
    {
        get
        {
            return _defaultFilterList;
        }
    }

    /// <summary>
    /// Quota for SuperAwaken-or-higher characters; it takes effect only when it is below
    /// MAX_MULTISELECT.
    /// </summary>
    private int _maxRarityCharacterCount = MAX_MULTISELECT;

    private bool _isEnableCloseBtn = true;
    public bool IsEnableCloseBtn
    {
        get
        {
            return _isEnableCloseBtn;
        }
    }

    public override void Destroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr == null)
        {
            return;
        }
        MainPlayer mainPlayer = gameMgr.MainPlayer;
        // Mirrors the constructor's subscriptions; skipped when GameManager is already gone.
        mainPlayer.OnCharacterListReceivedEvent -= OnCharacterListReceived;
        mainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
        mainPlayer.OnCharacterAttributeChangedEvent -= OnCharacterAttributeChanged;
        mainPlayer.OnCharacterPieceCountChangedEvent -= OnCharacterPieceCountChanged;
        
    }

    /// <summary>
    /// Subscribes at construction, so GameManager and its MainPlayer must exist before this system
    /// is created.
    /// </summary>
    public SelectCharacterMgr()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        mainPlayer.OnCharacterListReceivedEvent += OnCharacterListReceived;
        mainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        mainPlayer.OnCharacterAttributeChangedEvent += OnCharacterAttributeChanged;
        mainPlayer.OnCharacterPieceCountChangedEvent += OnCharacterPieceCountChanged;
    }

    public override void Init()
    {
        InitSelectCharacterList();
    }

    public override void OnLogout()
    {
        for (int i = 0; i < _characterList.Count; ++i)
        {
            SelectCharacter character = _characterList[i];
            // The entries themselves are kept; only player-specific fields are reset.
            character.Clear();
        }
    }

    private void InitSelectCharacterList()
    {
        List<CharacterConfig> configList = Singleton<ConfigManager>.Instance.Character.CharacterList;
        for (int i = 0, count = configList.Count; i < count; ++i)
        {
            CharacterConfig config = configList[i];
            // Hidden configs get no entry, so the dictionary lookups in the event handlers ignore
            // their ids.
            if (config.IsHide1)
            {
                continue;
            }

            CharacterExtra extra = new CharacterExtra { charId = config.Id, isUsed = false, hp = 1.0f};

            // Each entry starts locked at stage 0 with the config's GrowthLevel until
            // OnCharacterListReceived supplies player data. Dictionary.Add throws on a repeated
            // Id, so config ids must be unique.
            SelectCharacter info = new SelectCharacter(config.Id, config.ResourceId, false, 0, config.GrowthLevel, 0, extra);
            _characterList.Add(info);
            _characterDic.Add(info.CharId, info);
        }
    }

    /// <summary>
    /// Bulk sync after the character list arrives; unlike OnCharacterInfoChanged it neither raises
    /// SelectCharacterInfoChangedEvent nor re-sorts.
    /// </summary>
    private void OnCharacterListReceived()
    {
        MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
        List<Character> list = mainPlayer.CharacterList;
        for (int i = 0; i < list.Count; ++i)
        {
            Character character = list[i];
            SelectCharacter select;
            if (!_characterDic.TryGetValue(character.Info.CharId, out select))
            {
                continue;
            }
            // The unlock state decides which value counts: locked characters carry piece progress
            // and stage 0, unlocked ones carry their stage and progress 0.
            select.IsUnlock = character.IsUnlocked;
            select.GrowthLevel = character.GrowthLevel;
            if (!select.IsUnlock)
            {
                select.ChipProgress = MainPlayer.GetCollectedPiecesPercent(select.CharId);
                select.StageLevel = 0;
            }
            else
            {
                select.StageLevel = character.Info.StageLevel;
                select.ChipProgress = 0.0f;
            }
        }
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        SelectCharacter select = null;
        if (!_characterDic.TryGetValue(character.Info.CharId, out select))
        {
            return;
        }
        select.IsUnlock = character.IsUnlocked;
        if (!select.IsUnlock)
        {
            select.ChipProgress = MainPlayer.GetCollectedPiecesPercent(select.CharId);
            select.StageLevel = 0;
        }
        else
        {
            select.ChipProgress = 0.0f;
            select.StageLevel = character.Info.StageLevel;
        }
        select.GrowthLevel = character.GrowthLevel;

        // Listeners hear about the change before the list is re-sorted. Unlock state and piece
        // progress both feed SortCharacterUnlock, so an unlock can move the character.
        if (SelectCharacterInfoChangedEvent != null)
        {
            SelectCharacterInfoChangedEvent(select);
        }

        //重新排序
        _characterList.Sort(SortCharacter);
    }
    //排序
    private void OnCharacterAttributeChanged(Character character, int changeType)
    {
        //变化的属性不是战力就不必排序
        if (_curSortingMode != SortingMode.FightAbility)
        {
            return;
        }

        // Other attributes do not feed the comparison, so sorting is skipped unless fight ability
        // actually changed.
        if (character.FightAbilityDelta == 0)
        {
            return;
        }

        _characterList.Sort(SortCharacter);
    }

    private void OnCharacterPieceCountChanged(int charId)
    {
        SelectCharacter character = null;
        if (!_characterDic.TryGetValue(charId, out character))
        {
            return;
        }

        //碎片数量变化只影响未解锁的英雄
        if (character.IsUnlock)
        {
            return;
        }

        float oldValue = character.ChipProgress;
        character.ChipProgress = MainPlayer.GetCollectedPiecesPercent(charId);
        // The event fires only on a real change, but the list is re-sorted either way.
        if (oldValue != character.ChipProgress && SelectCharacterInfoChangedEvent != null)
        {
            SelectCharacterInfoChangedEvent(character);
        }
        _characterList.Sort(SortCharacter);
    }

    private void SetCharactersExtraInfo(List<CharacterExtra> characterExtraList)
    {
        for (int i = 0; i < _characterList.Count; ++i)
        {
            SelectCharacter character = _characterList[i];
            // Every entry is reset first so state from a previous Init does not carry over. A null
            // or empty list therefore leaves all characters unused at full hp.
            character.Extra.hp = 1.0f;
            if (character.Extra.isUsed)
            {
                character.Extra.isUsed = false;
            }
            character.Extra.state = CharacterExtraState.None;
        }

        if (characterExtraList == null || characterExtraList.Count == 0)
        {
            return;
        }

        for (int i = 0; i < characterExtraList.Count; ++i)
        {
            SelectCharacter character = null; 
            // Entries whose charId has no SelectCharacter are ignored.
            if (_characterDic.TryGetValue(characterExtraList[i].charId, out character))
            {
                character.Extra.isUsed = characterExtraList[i].isUsed;
                character.Extra.hp = characterExtraList[i].hp;
                character.Extra.state = characterExtraList[i].state;
            }
        }
    }

    /// <summary>
    /// 初始化该界面时的筛选
    /// </summary>
    /// <param name="type"></param>
    /// <param name="selectedList"></param>
    /// <param name="extraList"></param>
    /// <param name="isEnableCloseBtn"></param>
    /// <param name="isSingleSelected"></param> 
    /// <param name="maxRarityCharacterCount"></param>
    public void Init(SelectCharacterShowType type, List<int> selectedList = null, List<CharacterExtra> extraList = null, bool isEnableCloseBtn = true,
        bool isSingleSelected = true, int maxRarityCharacterCount = MAX_MULTISELECT)
    {
        // Order matters here. IsValid and SortCharacter read ShowType, and the extra info must be
        // in place before sorting because used characters sort last in some modes.
        ShowType = type;
        _isSingleSelect = isSingleSelected;
        _maxRarityCharacterCount = maxRarityCharacterCount;
        SetCharactersExtraInfo(extraList);
        _characterList.Sort(SortCharacter);
        // UnselectAll runs under the new single or multi flag and quota, so in single mode it
        // skips the limit refresh. ClearLimitState then removes any Limit left behind, and it must
        // run before SelectCharacters because Limit makes a character unselectable.
        UnselectAll();
        ClearLimitState();
        // Ids past the selection limit, or ones that are not selectable, are dropped silently.
        SelectCharacters(selectedList);

        _isEnableCloseBtn = isEnableCloseBtn;
        if (InitSelectCharacterListEvent != null)
        {
            InitSelectCharacterListEvent();
        }
    }

    public void Init(SelectCharacterShowType type, int selectedId, List<CharacterExtra> extraList = null, bool isEnableCloseBtn = true,
        bool isSingleSelect = true, int maxSupperCaptainCount = MAX_MULTISELECT)
    {
        ShowType = type;
        _isSingleSelect = isSingleSelect;
        _maxRarityCharacterCount = maxSupperCaptainCount;
        SetCharactersExtraInfo(extraList);
        _characterList.Sort(SortCharacter);
        UnselectAll();
        ClearLimitState();

        // An id of 0 means no preselection.
        if (selectedId != 0)
        {
            SelectCharacter(selectedId);
        }
        _isEnableCloseBtn = isEnableCloseBtn;
        if (InitSelectCharacterListEvent != null)
        {
            InitSelectCharacterListEvent();
        }
    }
    
    /// <summary>
    /// 返回已选中英雄集合
    /// </summary>
    public List<int> SelectedList
    {
        get
        {
            return _selectedList;
        }
    }

    /// <summary>
    /// 使用这个模块 即使只单选 也不要直接用这个属性 需要安全的判断
    /// </summary>
    public int Selected
    {
        get
        {
            // Returns -1 when nothing is selected; in multi mode only the first selected id is
            // returned.
            return _selectedList.Count != 0 ? _selectedList[0] : -1;
        }
    }

    /// <summary>
    /// 判断是否已经选中该英雄
    /// </summary>
    /// <param name="id"></param>
    public bool IsCharacterSelected(int id)
    {
        return _selectedList.Contains(id);
    }

    public bool IsExceedMultiSelectLimit
    {
        get
        {
            // True at exactly MAX_MULTISELECT (3) ids; SelectCharacter refuses more, so the count
            // never goes past it.
            return _selectedList.Count == MAX_MULTISELECT;
        }
    }

    public bool IsExceedRarityCharacterMaxSelectLimit
    {
        get
        {
            // With the default quota of 3 this is always false, leaving only the total limit.
            // Example: with quota 1 and one SuperAwaken character selected, 1 < 3 and 1 == 1, so
            // it is true.
            return _maxRarityCharacterCount < MAX_MULTISELECT && _selectedRarityCharacterCount == _maxRarityCharacterCount;
        }
    }
    /// <summary>
    /// 是否达到选择上限
    /// </summary>
    public bool IsExceedSelectLimit
    {
        get
        {
            // Single mode allows one id, multi mode three.
            return _selectedList.Count == (_isSingleSelect ? 1 : MAX_MULTISELECT);
        }
    }

    /// <summary>
    /// 判断是否可以选择该英雄（可能正在被阵容使用，以及不可用类型）
    /// </summary>
    /// <param name="charId"></param>
    public bool IsCharacterSelectable(int charId)
    {
        SelectCharacter character = null;
        if (!_characterDic.TryGetValue(charId, out character))
        {
            return false;
        }

        return character.IsSelectable;
    }
    /// <summary>
    /// 选择某个英雄
    /// </summary>
    /// <param name="id"></param>
    public bool SelectCharacter(int id)
    {
        // These checks ensure the dictionary lookup below succeeds, because IsCharacterSelectable
        // returns false for unknown ids.
        if (IsExceedSelectLimit || IsCharacterSelected(id) || !IsCharacterSelectable(id))
        {
            return false;
        }
        SelectCharacter character = null;
        _characterDic.TryGetValue(id, out character);
        // A selectable character is never in Limit, so the setter accepts this change.
        character.State = SelectState.Select;
        if (character.Rarity >= CharacterRarity.SuperAwaken)
        {
            _selectedRarityCharacterCount += 1;
        }
        _selectedList.Add(id);

        if (SelectCharacterChangedEvent != null)
        {
            SelectCharacterChangedEvent(id, SelectState.Select);
        }
        // Single mode never sets Limit flags. In multi mode a full quota recomputes them for every
        // character: with quota 1, selecting a SuperAwaken character puts each other unselected
        // valid SuperAwaken-or-higher character into Limit.
        if (!_isSingleSelect)
        {
            if (IsExceedMultiSelectLimit || IsExceedRarityCharacterMaxSelectLimit)
            {
                OnExceedMultiSelectLimit();
            }
        }

        return true;
    }

    /// <summary>
    /// 取消选择某个英雄（取消选择后不会调用排序）
    /// </summary>
    /// <param name="id"></param>
    public bool UnselectCharacter(int id)
    {
        if (!IsCharacterSelected(id))
        {
            return false;
        }

        // Both limits are captured before removal, so the refresh below runs only when a quota was
        // full and no longer is.
        bool wasExceedLimit1 = IsExceedMultiSelectLimit;
        bool wasExceedLimit2 = IsExceedRarityCharacterMaxSelectLimit;

        SelectCharacter character = null;
        _characterDic.TryGetValue(id, out character);
        // The character was in Select, so the setter allows UnSelect. The list is not re-sorted.
        character.State = SelectState.UnSelect;
        if (character.Rarity >= CharacterRarity.SuperAwaken)
        {
            _selectedRarityCharacterCount -= 1;
        }

        _selectedList.Remove(id);

        if (SelectCharacterChangedEvent != null)
        {
            SelectCharacterChangedEvent(id, SelectState.UnSelect);
        }

        if (!_isSingleSelect)
        {
            if ((wasExceedLimit1 && !IsExceedMultiSelectLimit) || (wasExceedLimit2 && !IsExceedRarityCharacterMaxSelectLimit))
            {
                OnExceedMultiSelectLimit();
            }
        }
        return true;
    }

    /// <summary>
    /// 清除可以选择，不可以选择的限制状态
    /// </summary>
    private void ClearLimitState()
    {
        for (int i = 0; i < _characterList.Count; ++i)
        {
            SelectCharacter character = _characterList[i];

            if (character.IsExceedMaxSelectCount)
            {
                character.IsExceedMaxSelectCount = false;
            }
            if (character.IsExceedRarityCharacterMaxSelectCount)
            {
                character.IsExceedRarityCharacterMaxSelectCount = false;
            }
        }
    }

    /// <summary>
    /// 计算超过多选限制时，是否达到上限
    /// </summary>
    private void OnExceedMultiSelectLimit()
    {

        // Both quotas are read once and applied in a single pass over all characters.
        bool isExceedLimit1 = IsExceedMultiSelectLimit;
        bool isExceedLimit2 = IsExceedRarityCharacterMaxSelectLimit;
        for (int i = 0; i < _characterList.Count; ++i)
        {
            SelectCharacter character = _characterList[i];
            // Invalid characters are skipped, so used ones and, outside Normal mode, locked ones
            // keep whatever flags they already have.
            if (!character.IsValid)
            {
                continue;
            }

            // Only characters still in UnSelect are flagged, so selected ones keep Select. A flag
            // is cleared only once its matching limit is no longer reached.
            if (isExceedLimit1 && character.State == SelectState.UnSelect)
            {
                character.IsExceedMaxSelectCount = true;
            }
            else if (!isExceedLimit1 && character.IsExceedMaxSelectCount)
            {
                character.IsExceedMaxSelectCount = false;
            }

            // Only SuperAwaken-or-higher characters count toward the rarity quota, so only they
            // get that flag.
            if (character.Rarity >= CharacterRarity.SuperAwaken)
            {
                if (isExceedLimit2 && character.State == SelectState.UnSelect)
                {
                    character.IsExceedRarityCharacterMaxSelectCount = true;
                }
                else if (!isExceedLimit2 && character.IsExceedRarityCharacterMaxSelectCount)
                {
                    character.IsExceedRarityCharacterMaxSelectCount = false;
                }
            }
        }
        if (ExceedMultiSelectLimitChangedEvent != null)
        {
            ExceedMultiSelectLimitChangedEvent();
        }
    }

    public void ConfirmSelection()
    {
        if (SelectionConfirmedEvent != null)
        {
            // Passes -1 when nothing is selected.
            SelectionConfirmedEvent(Selected);
        }
    }

    private void UnselectAll()
    {
        // Walks backwards because UnselectCharacter removes each id from _selectedList.
        for (int i = _selectedList.Count - 1; i >= 0; --i)
        {
            UnselectCharacter(_selectedList[i]);
        }
    }

    private void SelectCharacters(List<int> selectedList)
    {
        if (selectedList == null)
        {
            return;
        }
        for (int i = 0; i < selectedList.Count; ++i)
        {
            SelectCharacter(selectedList[i]);
        }
    }

    private int SortCharacter(SelectCharacter a, SelectCharacter b)
    {
        // Normal and ShowUnlockHideUsedLimit push used characters to the end; the other show types
        // ignore usage.
        if (_showType == SelectCharacterShowType.Normal || _showType == SelectCharacterShowType.ShowUnlockHideUsedLimit)
        {
            return SortByUsed(a, b);
        }
        else
        {
            return SortCharacterUnlock(a, b);
        }

    }

    private int SortByUsed(SelectCharacter a, SelectCharacter b)
    {
        if (a.Extra.isUsed && b.Extra.isUsed)
        {
            // Two used characters compare equal, so List.Sort, which is unstable, may leave them
            // in any order.
            return 0;
        }

        if(a.Extra.isUsed || b.Extra.isUsed)
        {
            return a.Extra.isUsed ? 1 : -1;
        }

        return SortCharacterUnlock(a, b);
    }

    private int SortCharacterUnlock(SelectCharacter a, SelectCharacter b)
    {
        // Unlocked characters always come before locked ones.
        if (a.IsUnlock && b.IsUnlock)
        {
            if (_curSortingMode == SortingMode.Id)
            {
                return a.CharId.CompareTo(b.CharId);
            }

            // In FightAbility mode higher RoleGrade comes first, and equal grades fall back to the
            // player's fight ability, highest first. This requires MainPlayer to hold a Character
            // for each unlocked id.
            if (a.RoleGrade == b.RoleGrade)
            {
                MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
                Character characterA = mainPlayer.GetCharacterById(a.CharId);
                Character characterB = mainPlayer.GetCharacterById(b.CharId);
                return characterB.FightAbility.CompareTo(characterA.FightAbility);
            }

            return b.RoleGrade.CompareTo(a.RoleGrade);
        }
        else if(a.IsUnlock && !b.IsUnlock)
        {
            return -1;
        }
        else if(!a.IsUnlock && b.IsUnlock)
        {
            return 1;
        }

        //解锁情况
        if (_showType == SelectCharacterShowType.Normal)
        {
            // For two locked characters in Normal mode, those with all pieces collected (progress
            // of at least 1.0) sort by id; otherwise higher progress comes first. Example: 0.8
            // sorts before 0.5, and equal progress below 1.0 falls through to grade and id.
            if (a.ChipProgress >= 1.0f && b.ChipProgress >= 1.0f)
            {
                return a.CharId.CompareTo(b.CharId);
            }
            else if (a.ChipProgress != b.ChipProgress)
            {
                //已集齐碎片的在上面
                return b.ChipProgress.CompareTo(a.ChipProgress);
            }
        }
        // Remaining ties go to higher RoleGrade first, then lower id.
        if (a.RoleGrade == b.RoleGrade)
        {
            return a.CharId.CompareTo(b.CharId);
        }

        return b.RoleGrade.CompareTo(a.RoleGrade);
    }

    public List<SelectCharacter> GetCharactersByGradeAndType(CharacterType type, CharacterGradeType gradeType)
    {
        List<SelectCharacter> selectList = new List<SelectCharacter>();
        for (int i = 0, count = _characterList.Count; i < count; ++i)
        {
            SelectCharacter character = _characterList[i];
            CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(character.CharId);
            // A None type or grade acts as a wildcard.
            bool isSameCharacterType = type == CharacterType.None
                ? true
                : type != CharacterType.None && config.CharacterType == (int)type;
            bool isSameCharacterGradeType = gradeType == CharacterGradeType.None
                ? true
                : gradeType != CharacterGradeType.None && config.RoleGrade == (int)gradeType;
            if (isSameCharacterType && isSameCharacterGradeType)
            {
                selectList.Add(character);
            }
        }
        // Returns a new sorted list; _characterList keeps its order.
        selectList.Sort(SortCharacter);
        return selectList;
    }

    public int GetCharacterIndex(int characterId)
    {
        for (int i = 0; i < _characterList.Count; ++i)
        {
            if (_characterList[i].CharId == characterId)
            {
                return i;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find character {0}!", characterId));
        }
        // Returns -1 when the id has no entry.
        return -1;
    }

    public int GetNextCharacter(bool isForward = true)
    {
        int curId = Selected;
        if (curId == -1)
        {
            // With no selection, the first entry in the current order is returned without a
            // validity check, so the list must not be empty.
            return _characterList[0].CharId;
        }
        int curCharacterIndex = GetCharacterIndex(curId);

        for (int i = 0; i < _characterList.Count; ++i)
        {
            // Steps at most Count times and wraps both ways with Mathf.Repeat; with 5 entries, a
            // backward step from index 0 gives -1 and Repeat(-1, 5) = 4. If the current character
            // is the only valid one, it comes back after a full lap. If GetCharacterIndex returned
            // -1, a forward step starts at index 0.
            curCharacterIndex = isForward ? curCharacterIndex + 1 : curCharacterIndex - 1;
            curCharacterIndex = (int)Mathf.Repeat(curCharacterIndex, _characterList.Count);
            SelectCharacter character = _characterList[curCharacterIndex];
            if (character.IsValid)
            {
                return character.CharId;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find next character {0}!", curId));
        }
        // Returns -1 when no entry is valid.
        return -1;
    }
}
