/*
 * Holds one character's row of static data and the table that indexes these rows by Id, and builds
 * a starting character record from that data. CharacterConfigs.LoadConfig fills the Id dictionary
 * through ConfigLoader, which also fills the array fields through the per-column Parse methods.
 * OnBeforeSerialize and OnAfterDeserialize copy the same rows between that dictionary and a
 * serializable list. Lookups by soul piece use a second dictionary that is built on first use.
 * CreateCharacterInfo reads the character table, the stage table and the item table through the
 * ConfigManager singleton.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One character row; the list columns arrive as text and are split by the Parse methods below.
/// </summary>
[System.SerializableAttribute]
public class CharacterConfig
{
	[UnityEngine.SerializeField]
	private int _id;
	public int Id{ get {return _id;}set { this._id = value;} }

	[UnityEngine.SerializeField]
	private int _level;
	public int Level{ get {return _level;}set { this._level = value;} }

    // 角色描述
	[UnityEngine.SerializeField]
	private int _description;
	public int Description{ get {return _description;}set { this._description = value;} }

	[UnityEngine.SerializeField]
	private int _resourceId;
	public int ResourceId{ get {return _resourceId;}set { this._resourceId = value;} }

	[UnityEngine.SerializeField]
	private int _name;
	public int Name{ get {return _name;}set { this._name = value;} }

    // 御灵碎片
	[UnityEngine.SerializeField]
	private int _piecesId;
	public int PiecesId{ get {return _piecesId;}set { this._piecesId = value;} }

    // 御灵碎片
	[UnityEngine.SerializeField]
	private int _piecesCount;
	public int PiecesCount{ get {return _piecesCount;}set { this._piecesCount = value;} }

	[UnityEngine.SerializeField]
	private int _startRank;
	public int StartRank{ get {return _startRank;}set { this._startRank = value;} }
    /// <summary>
    /// 展示面板读取
    /// </summary>
	[UnityEngine.SerializeField]
	private int _isHide;
	public int IsHide{ get {return _isHide;}set { this._isHide = value;} }

    /// <summary>
    /// 武力、技巧、控制、极限
    /// </summary>
	[UnityEngine.SerializeField]
	private int _characterType;
	public int CharacterType{ get {return _characterType;}set { this._characterType = value;} }

	[UnityEngine.SerializeField]
	private int _sex;
	public int Sex{ get {return _sex;}set { this._sex = value;} }

	[UnityEngine.SerializeField]
	private int _maxRank;
	public int MaxRank{ get {return _maxRank;}set { this._maxRank = value;} }

	/// <summary>
	/// Filled by ParseFriendShip from a ';'-separated list of ints.
	/// </summary>
	[UnityEngine.SerializeField]
	private int[] _friendShip;
	public int[] FriendShip{ get {return _friendShip;}set { this._friendShip = value;} }

	[UnityEngine.SerializeField]
	private int _growthLevel;
	public int GrowthLevel{ get {return _growthLevel;}set { this._growthLevel = value;} }

	[UnityEngine.SerializeField]
	private int _hp;
	public int Hp{ get {return _hp;}set { this._hp = value;} }

	[UnityEngine.SerializeField]
	private int _atk;
	public int Atk{ get {return _atk;}set { this._atk = value;} }

	[UnityEngine.SerializeField]
	private int _def;
	public int Def{ get {return _def;}set { this._def = value;} }

	[UnityEngine.SerializeField]
	private int _sta;
	public int Sta{ get {return _sta;}set { this._sta = value;} }

	[UnityEngine.SerializeField]
	private int _crit;
	public int Crit{ get {return _crit;}set { this._crit = value;} }

	[UnityEngine.SerializeField]
	private int _tough;
	public int Tough{ get {return _tough;}set { this._tough = value;} }

	[UnityEngine.SerializeField]
	private int _mpRecoverSpeed;
	public int MpRecoverSpeed{ get {return _mpRecoverSpeed;}set { this._mpRecoverSpeed = value;} }

	[UnityEngine.SerializeField]
	private int _hurtMpRecover;
	public int HurtMpRecover{ get {return _hurtMpRecover;}set { this._hurtMpRecover = value;} }

	[UnityEngine.SerializeField]
	private int _dashSpCostPct;
	public int DashSpCostPct{ get {return _dashSpCostPct;}set { this._dashSpCostPct = value;} }

	[UnityEngine.SerializeField]
	private int _spRecoverInterval;
	public int SpRecoverInterval{ get {return _spRecoverInterval;}set { this._spRecoverInterval = value;} }

	[UnityEngine.SerializeField]
	private int _spRecoverSpeedPct;
	public int SpRecoverSpeedPct{ get {return _spRecoverSpeedPct;}set { this._spRecoverSpeedPct = value;} }

	[UnityEngine.SerializeField]
	private int _floatingValue;
	public int FloatingValue{ get {return _floatingValue;}set { this._floatingValue = value;} }

	[UnityEngine.SerializeField]
	private int[] _equipId;
	public int[] EquipId{ get {return _equipId;}set { this._equipId = value;} }

	[UnityEngine.SerializeField]
	private int[] _soulAbilityId;
	public int[] SoulAbilityId{ get {return _soulAbilityId;}set { this._soulAbilityId = value;} }

    /// <summary>
    /// 回则配置，只保留一个enhance发0的技能
    /// </summary>
	[UnityEngine.SerializeField]
	private SkillDescription[] _skillDescription;
	public SkillDescription[] SkillDescription{ get {return _skillDescription;}set { this._skillDescription = value;} }

    // 支持能力
	[UnityEngine.SerializeField]
	private int _supportAbilityId;
	public int SupportAbilityId{ get {return _supportAbilityId;}set { this._supportAbilityId = value;} }

    /// <summary>
    /// 游戏内特训加成
    /// </summary>
	[UnityEngine.SerializeField]
	private TrainingBuff[] _trainingBuff;
	public TrainingBuff[] TrainingBuff{ get {return _trainingBuff;}set { this._trainingBuff = value;} }

    // 联动角色Id
	[UnityEngine.SerializeField]
	private int[] _collocationCharId;
	public int[] CollocationCharId{ get {return _collocationCharId;}set { this._collocationCharId = value;} }

    // 人物故事描述Id
	[UnityEngine.SerializeField]
	private int _storyDesId;
	public int StoryDesId{ get {return _storyDesId;}set { this._storyDesId = value;} }

    // 人物特渚描述Id
	[UnityEngine.SerializeField]
	private int _featureDesId;
	public int FeatureDesId{ get {return _featureDesId;}set { this._featureDesId = value;} }

    // 技能描述  对应CharacterSkillDescription表Id
	[UnityEngine.SerializeField]
	private int _skillConnectDesId;
	public int SkillConnectDesId{ get {return _skillConnectDesId;}set { this._skillConnectDesId = value;} }

    // 武将突破消耗道具
	[UnityEngine.SerializeField]
	private int _breachItemId;
	public int BreachItemId{ get {return _breachItemId;}set { this._breachItemId = value;} }

    // 武将亲密度表
	[UnityEngine.SerializeField]
	private int[] _friendshipId;
	public int[] FriendshipId{ get {return _friendshipId;}set { this._friendshipId = value;} }

	[UnityEngine.SerializeField]
	private int _titleID;
	public int TitleID{ get {return _titleID;}set { this._titleID = value;} }

	[UnityEngine.SerializeField]
	private int _restrain;
	public int Restrain{ get {return _restrain;}set { this._restrain = value;} }

	[UnityEngine.SerializeField]
	private int _roleGrade;
	public int RoleGrade{ get {return _roleGrade;}set { this._roleGrade = value;} }

	/// <summary>
	/// True only when the stored flag is exactly 1, so 0, 2 or any other value counts as not
	/// hidden.
	/// </summary>
	public bool IsHide1 { 
		get {
			return (_isHide == 1);
		} 
	}
	/// <summary>
	/// Each Parse method replaces its whole array with the result of splitting the column text,
	/// rather than appending to it.
	/// </summary>
	public void ParseFriendShip(string text)
	{
		_friendShip = ConfigLoader.Split(text, ';');
	}

	public void ParseEquipId(string text)
	{
		_equipId = ConfigLoader.Split(text, ';');
	}

	public void ParseSoulAbilityId(string text)
	{
		_soulAbilityId = ConfigLoader.Split(text, ';');
	}

	/// <summary>
	/// Each element of the column text is parsed as one SkillDescription struct by
	/// ConfigLoader.ParseArrayOfStruct.
	/// </summary>
	public void ParseSkillDescription(string text)
	{
		_skillDescription = ConfigLoader.ParseArrayOfStruct<SkillDescription>(text);
	}

	/// <summary>
	/// Percentages are stored as whole numbers in the source and converted to fractions after
	/// parsing, so a maxPercent of 25 becomes 0.25.
	/// </summary>
	public void ParseTrainingBuff(string text)
	{
		_trainingBuff = ConfigLoader.ParseArrayOfStruct<TrainingBuff>(text);
		for (int i = 0; i < _trainingBuff.Length; ++i)
		{
			// Running this a second time on the same array would scale the values again, which is
			// why the conversion sits only inside the parse step.
			_trainingBuff[i].maxPercent *= 0.01f;
		}
	}

	public void ParseCollocationCharId(string text)
   {
       _collocationCharId = ConfigLoader.Split(text, ';');
   }

	public void ParseFriendshipId(string text)
	{
		_friendshipId = ConfigLoader.Split(text, ';');
	}

    /// <summary>
    /// Maps the numeric type column to the enum: 1 gives Power, 2 Skill, 3 Control and 4 Extreme.
    /// Any other value, including 0 or negatives, gives None.
    /// </summary>
    public static CharacterSpecialType GetCharacterSpecialType(int type)
    {
        var result = CharacterSpecialType.None;
        switch (type)
        {
            case 1:
                result = CharacterSpecialType.Power;
                break;
            case 2:
                result = CharacterSpecialType.Skill;
                break;
            case 3:
                result = CharacterSpecialType.Control;
                break;
            case 4:
                result = CharacterSpecialType.Extreme;
                break;
            default:
                break;
        }
        return result;
    }

    /// <summary>
    /// Returns a new list of buffId values in the same order as TrainingBuff, so it expects
    /// ParseTrainingBuff to have filled that array. The charId argument is not read.
    /// </summary>
    public List<int> GetTrainingBuffIdList(int charId)
    {
        var result = new List<int>();
        for (int i = 0; i < _trainingBuff.Length; ++i)
        {
            result.Add(_trainingBuff[i].buffId);
        }
        return result;
    }
}
/// <summary>
/// The character table. The dictionary is used for lookups, and the list is the serialized form of
/// the same rows.
/// </summary>
[System.Serializable]
public class CharacterConfigs
{
    /// <summary>
    /// Keyed by CharacterConfig.Id. It is null until LoadConfig or OnAfterDeserialize runs, and
    /// every lookup below reads it directly.
    /// </summary>
    private Dictionary<int, CharacterConfig> _configs;
    [UnityEngine.SerializeField]
    private List<CharacterConfig> _configList;
    /// <summary>
    /// One shared list that GetLockedCharacters clears and refills on each call.
    /// </summary>
    private List<int> _lockedCharacters = new List<int>();
    /// <summary>
    /// Maps a soul piece id to a character Id. It is built lazily by InitSoulPieceDict and is not
    /// rebuilt if LoadConfig runs again later.
    /// </summary>
    private Dictionary<int, int> _soulPieceDict;

    /// <summary>
    /// Uses the "Id" column as the dictionary key. This does not touch _configList, so
    /// CharacterList keeps its old contents until OnBeforeSerialize runs.
    /// </summary>
    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CharacterConfig>(path, "Id");
    }
    /// <summary>
    /// Returns null when the id is missing and also logs a warning when Global.DEBUG is set.
    /// FindConfigById does the same lookup silently.
    /// </summary>
    public CharacterConfig GetConfigById(int id)
    {
        CharacterConfig config = null;
        _configs.TryGetValue(id, out config);
        if (config == null && Global.DEBUG)
        {
            Debug.LogWarning("Failed to find CharacterConfig config for: " + id);
        }
        return config;
    }

    public CharacterConfig FindConfigById(int id)
    {
        CharacterConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, CharacterConfig> Configs
    {
        get { return _configs; }
    }
    /// <summary>
    /// Rebuilds the dictionary from the serialized list. Dictionary.Add throws if two rows share
    /// the same Id.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CharacterConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }
    /// <summary>
    /// Snapshots the dictionary values into a new list so they can be serialized. It must run after
    /// the dictionary has been filled.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<CharacterConfig>();
        _configList.AddRange(_configs.Values);
    }
    /// <summary>
    /// Returns the serialized list itself, not a copy, and it is null or stale unless
    /// OnBeforeSerialize or deserialization has filled it.
    /// </summary>
    public List<CharacterConfig> CharacterList
    {
        get {
            return _configList; }
    }

    /// <summary>
    /// When several characters share a PiecesId, the first one met in dictionary order keeps the
    /// key. Each later one is skipped and, in debug builds, logged.
    /// </summary>
    private void InitSoulPieceDict()
    {
        _soulPieceDict = new Dictionary<int, int>();
        foreach (var item in _configs.Values)
        {
            int key = item.PiecesId;
            if (_soulPieceDict.ContainsKey(key))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Character: {0} soul piece id already exist!", item.Id));
                }
                continue;
            }
            _soulPieceDict.Add(item.PiecesId, item.Id);
        }
    }

    /// <summary>
    /// 当前没有解锁角色
    /// </summary>
    /// <returns></returns>
    public List<int> GetLockedCharacters()
    {
        // Characters whose hide flag is not 1 are added. Because the same list instance is
        // returned each time, a caller holding an earlier result sees it replaced on the next
        // call.
        _lockedCharacters.Clear();
        foreach (var item in _configs.Values)
        {
            if (!item.IsHide1)
            {
                _lockedCharacters.Add(item.Id);
            }
        }
        return _lockedCharacters;
    }

    /// <summary>
    /// Returns 0 when the item is missing, when it is not of type SoulPiece, or when no character
    /// uses that piece. For example, a SoulPiece item id that is claimed by no character gives 0.
    /// </summary>
    public int GetSoulPieceCharacterId(int soulPieceId)
    {
        if (_soulPieceDict == null)
        {
            InitSoulPieceDict();
        }
        int result = 0;
        // The item table's GetConfigById also logs a warning in debug builds when the id is
        // absent.
        var itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(soulPieceId);
        if (itemConfig != null && itemConfig.ItemType == (int)ItemType.SoulPiece)
        {
            _soulPieceDict.TryGetValue(soulPieceId, out result);
        }
        return result;
    }

    /// <summary>
    /// Builds a fresh CharacterInfos at the character's StartRank. It returns null if either the
    /// character row or its stage row for that rank cannot be found.
    /// </summary>
    public static CharacterInfos CreateCharacterInfo(int id)
    {
        var characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(id);
        if (characterConfig == null)
        {
            return null;
        }
        // The stage row is looked up by a composite id that is derived from the character id and
        // its start rank.
        int rankupId = CharacterRankupConfig.GetConfigId(id, characterConfig.StartRank);
        var rankupConfig = Singleton<ConfigManager>.Instance.CharacterStage.GetConfigById(rankupId);
        if (rankupConfig == null)
        {
            return null;
        }
        var characterInfo = new CharacterInfos();
        characterInfo.CharId = id;
        characterInfo.StageLevel = characterConfig.StartRank;
        characterInfo.GrowthLevel = characterConfig.GrowthLevel;
        characterInfo.StaticBloodId = 100;
        var equipInfo = characterInfo.GetEquipInfo();
        // Adds one level-1 EquipInfo for each id in EquipId, so this column must have been parsed
        // for the character. Each piece inherits the character's GrowthLevel.
        foreach (var eid in characterConfig.EquipId)
        {
            var item = new EquipInfo();
            item.EquipmentId = eid;
            item.Level = 1;
            item.GrowthLevel = characterConfig.GrowthLevel;
            equipInfo.Add(item);
        }
        var skillInfo = characterInfo.GetSkillInfo();
        // The starting skills come from the stage row for the start rank, not from the character
        // row, and every skill begins with Enhance 0.
        for (int i = 0; i < rankupConfig.SkillList.Length; i++)
        {
            var item = new SkillInfo();
            item.SkillId = rankupConfig.SkillList[i];
            item.Enhance = 0;
            skillInfo.Add(item);
        }
        return characterInfo;
    }
}
