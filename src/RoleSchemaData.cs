/*
 * Holds one character's biography state: the info sent by the server, the matching biography and
 * character configs, and the values derived from them. The constructor looks up the configs and
 * the player's character by id, then calls RefreshData. RefreshData rebuilds every derived value
 * in a fixed order: countdown deadline, portrait multiplier and its maximum, current and maximum
 * attributes, then the portrait collection list. Callers change Info fields directly and then call
 * RefreshData to bring the derived values back in line. IdBool pairs a portrait id with whether it
 * is unlocked.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 传记数据
/// </summary>
public class RoleSchemaData
{
    #region Constroctor
    /// <summary>
    /// Keeps the same info object it is given, so field changes made later through Info are seen
    /// here and by whoever else holds that object.
    /// </summary>
    public RoleSchemaData(RoleSchemaInfo info)
    {
        _charId = info.charId;
        _info = info;
        _roleSchemaConfig = Singleton<ConfigManager>.Instance.RoleSchema.FindConfigById(_charId);
        _characterConfig = Singleton<ConfigManager>.Instance.Character.FindConfigById(_charId);
        _character = Singleton<GameManager>.Instance.MainPlayer.FindCharacterById(_charId);
        _collectPort = new List<IdBool>();
        RefreshData();
    }

    /// <summary>
    /// The two portrait steps must run before the two attribute steps, because the attribute steps
    /// multiply by _spcialPortraitAddtion and _spcialPortraitMaxAddtion; running them first would
    /// scale by stale values.
    /// </summary>
    public void RefreshData()
    {
        InitTrainCountDown();
        CalcSpcialPortraitAddtion();
        CalcSpcialPortraitMaxAddtion();
        CalcCurAddtionAttribute();
        CalcMaxAddtionAttributes();
        SetCollectPort();
    }
    #endregion

    #region Fields
    private int _charId;
    private RoleSchemaInfo _info;
    private RoleSchema _roleSchemaConfig;
    private CharacterConfig _characterConfig;
    private Character _character;

    private float _spcialPortraitAddtion;                           //原画替换加成
    private float _spcialPortraitMaxAddtion;                        //加成最大值
    /// <summary>
    /// An absolute deadline on the TimeManager clock, while _info.trainCountDown holds the
    /// remaining amount.
    /// </summary>
    private float _trainCountDown;                                  //时间
    /// <summary>
    /// Filled by SetCollectPort: evolution portraits first, then special portraits, in config
    /// order.
    /// </summary>
    private List<IdBool> _collectPort;

    private CharacterAttributesMin _curAttributes = new CharacterAttributesMin();                          //当前加成途径
    private CharacterAttributesMin _maxAttributes = new CharacterAttributesMin();                          //当前加成途径
    #endregion


    #region Properties
    public int CharId
    {
        get { return _charId; }
    }

    public RoleSchemaInfo Info
    {
        get { return _info; }
    }

    public RoleSchema SchemaConfig
    {
        get { return _roleSchemaConfig; }
    }

    public CharacterConfig CharacterConfig
    {
        get { return _characterConfig; }
    }

    public Character Character
    {
        get { return _character; }
    }

    public CharacterAttributesMin CurAttributes
    {
        get { return _curAttributes; }
    }

    public CharacterAttributesMin MaxAttributes
    {
        get { return _maxAttributes; }
    }

    public float SpcialPortraitAddtion
    {
        get { return _spcialPortraitAddtion; }
    }

    public float SpcialPortraitMaxAddtion
    {
        get { return _spcialPortraitMaxAddtion; }
    }
    public List<IdBool> CollectPort
    {
        get { return _collectPort; }
    }
    #endregion


    #region CountDown倒计时
    private void InitTrainCountDown()
    {
        if (_info.trainCountDown < 0)
        {
            _info.trainCountDown = 0;
        }

        // Turns remaining time into a deadline, e.g. 30 remaining at SystemTime 1000 gives 1030.
        _trainCountDown = _info.trainCountDown + Singleton<TimeManager>.Instance.SystemTime;
    }

    public void UpdateCountDown()
    {
        if (_info.trainCountDown > 0)
        {
            // Rewrites the remaining time from the deadline, floored at 0 and cut to int, e.g.
            // deadline 1030 at time 1012.6 gives 17; once it reaches 0 the check above stops
            // further updates.
            _info.trainCountDown = (int)Mathf.Max(0, _trainCountDown - Singleton<TimeManager>.Instance.SystemTime);
        }
    }

    /// <summary>
    /// 拥有足够花费
    /// </summary>
    public bool IsHaveEnoughCost
    {
        get
        {
            // Every NeedItem entry must be covered; the loop does not stop early, and an empty
            // NeedItem yields true.
            bool tmpBool = true;

            IdPair[] needArray = _roleSchemaConfig.NeedItem;
            for (int i = 0, i_max = needArray.Length; i < i_max; i++)
            {
                IdPair needPair = needArray[i];
                int activeCount = ItemUtil.GetItemCount(needPair.id);
                if (activeCount < needPair.value)
                {
                    tmpBool = false;
                }
            }

            return tmpBool;
        }
    }
    #endregion


    #region 原画替换相关
    /// <summary>
    /// 根据好感度数值决定当前样子
    /// </summary>
    public int GetSpcialPortraitIndex()
    {
        // Returns the last index whose threshold is at or below curContactRatio, stopping at the
        // first threshold above it, so thresholds are expected to be ascending. With thresholds
        // 10, 30, 60 and ratio 35 the result is 1; with an empty array or a ratio under 10 it is
        // -1.
        int curIndex = -1;

        for (int i = 0, i_max = _roleSchemaConfig.RoleSpecialPortait.Length; i < i_max; i++)
        {
            if (_info.curContactRatio < _roleSchemaConfig.RoleSpecialPortait[i].value)
            {
                break;
            }

            if (_info.curContactRatio >= _roleSchemaConfig.RoleSpecialPortait[i].value)
            {
                curIndex = i;
            }
        }

        return curIndex;
    }

    /// <summary>
    /// 计算当前加成
    /// </summary>
    private void CalcSpcialPortraitAddtion()
    {
        int curIndex = GetSpcialPortraitIndex();
        if (curIndex >= 0)
        {
            RoleSchemaSetting spcialSchemaSetting = Singleton<ConfigManager>.Instance.RoleSchemaSetting.GetConfigById(1);
            // Uses the Addition entry at the same index as the portrait tier. When the index is -1
            // the field is not touched, so a new object keeps 0.
            _spcialPortraitAddtion = spcialSchemaSetting.Addition[curIndex] * Global.INT_TO_FLOAT_FACTOR;
        }
    }

    /// <summary>
    /// 计算当前加成能达到的最大值
    /// </summary>
    private void CalcSpcialPortraitMaxAddtion()
    {
        RoleSchemaSetting spcialSchemaSetting = Singleton<ConfigManager>.Instance.RoleSchemaSetting.GetConfigById(1);
        int curIndex = SchemaConfig.RoleSpecialPortait.Length;
        // The last Addition entry that pairs with the highest portrait tier, e.g. 3 portraits read
        // Addition[2].
        _spcialPortraitMaxAddtion = spcialSchemaSetting.Addition[curIndex - 1] * Global.INT_TO_FLOAT_FACTOR;
    }

    /// <summary>
    /// 获取当前属性加成
    /// </summary>
    private void CalcCurAddtionAttribute()
    {
        // Cleared first because CalcBuffAddtion adds into the object.
        _curAttributes.Clear();
        if (_info.isActive == 1)
        {
            CalcBuffAddtion(_roleSchemaConfig.UnlockBuffId, 1, ref _curAttributes);
        }

        if (Info.curContactRatio > 0)
        {
            CalcBuffAddtion(_roleSchemaConfig.BuffId, Info.curContactRatio, ref _curAttributes);
        }

        if (_spcialPortraitAddtion > 0)
        {
            // A multiplier of 0 means no portrait tier is reached, so the attributes are left
            // unscaled instead of being zeroed.
            _curAttributes.MultiplyBy(_spcialPortraitAddtion);
        }
    }

    /// <summary>
    /// 获取当前属性可以加成的最大值
    /// </summary>
    private void CalcMaxAddtionAttributes()
    {
        _maxAttributes.Clear();
        // The maximum assumes the biography is active and the contact ratio sits at MaxDating.
        CalcBuffAddtion(_roleSchemaConfig.UnlockBuffId, 1, ref _maxAttributes);
        CalcBuffAddtion(_roleSchemaConfig.BuffId, _roleSchemaConfig.MaxDating, ref _maxAttributes);

        if (_spcialPortraitMaxAddtion > 0)
        {
            _maxAttributes.MultiplyBy(_spcialPortraitMaxAddtion);
        }
    }

    private void CalcBuffAddtion(int buffId, int buffLevel, ref CharacterAttributesMin attributes)
    {
        SystemBuffConfig config = Singleton<ConfigManager>.Instance.SystemBuff.GetConfigById(buffId);
        foreach (var item in config.Attributes)
        {
            // Passes buffLevel with each attribute entry of the SystemBuff config into the target
            // object.
            attributes.Add(item, buffLevel);
        }
    }

    /// <summary>
    /// 设置集图
    /// </summary>
    private void SetCollectPort()
    {
        _collectPort.Clear();

        Character tmpCharacter = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(_charId);

        //角色进化
        for (int i = 0, i_max = SchemaConfig.RolePortrait.Length; i < i_max; i++)
        {
            int id = SchemaConfig.RolePortrait[i].id;
            // An evolution portrait counts as collected once the character's Stage reaches the
            // required value.
            bool value = tmpCharacter.Stage >= SchemaConfig.RolePortrait[i].value;
            IdBool porBool = new IdBool(id, value);
            _collectPort.Add(porBool);
        }

        //原画替换
        for (int i = 0, i_max = SchemaConfig.RoleSpecialPortait.Length; i < i_max; i++)
        {
            int id = SchemaConfig.RoleSpecialPortait[i].id;
            // Same threshold test as GetSpcialPortraitIndex, so every tier up to the current index
            // reads true.
            bool value = _info.curContactRatio >= SchemaConfig.RoleSpecialPortait[i].value;
            IdBool porBool = new IdBool(id, value);
            _collectPort.Add(porBool);
        }
    }
    #endregion
}


/// <summary>
/// id + bool
/// </summary>
public class IdBool
{
    /// <summary>
    /// Only getters follow, so the pair cannot change after construction.
    /// </summary>
    public IdBool(int id, bool v)
    {
        _id = id;
        _value = v;
    }
    private int _id;
    private bool _value;

    public int Id
    {
        get { return _id; }
    }

    public bool Value
    {
        get { return _value; }
    }

}
