/*
 * Describes a world boss event in one message. It holds a BossInfo bean, then prices, limits, a
 * time text, several time counts and the buff level, then three lists and a final-attack reward
 * bean. Serialize and Deserialize walk these in one fixed order, with each list written as a short
 * count followed by its items. Nothing on the stream marks where a field ends, so every read
 * depends on the earlier reads having consumed exactly what was written, and the two methods must
 * always change together.
 */
using System.IO;
using System.Collections.Generic;

/// <summary>
/// The world boss event: the boss, prices, times (in seconds), buffs, HP of the player's characters and rewards.
/// </summary>
public class ResWorldBossInfoMessage : Message {

    /// <summary>
    /// Starts as an empty bean, so a new message can be written before BossInfo is set.
    /// </summary>
    private BossInfo _bossInfo = new BossInfo();
    private int _soulPrice;
    private int _goldPrice;
    private int _maxUseCharacter;
    /// <summary>
    /// Unlike the other fields, this starts as null rather than a value or an empty object; it is
    /// moved with the string calls of SerializeUtils.
    /// </summary>
    private string _timeText;
    private int _enterMapLimitTime;
    private int _cannotEnterMapTime;
    private int _buffLevel;
    /// <summary>
    /// TotalFightTime, OpenLeftTime and FightLeftTime are independent ints, and nothing here checks
    /// that a left time stays within the total.
    /// </summary>
    private int _totalFightTime;
    private int _openLeftTime;
    private int _fightLeftTime;
    /// <summary>
    /// Buff ids are plain ints on the stream, while the HP and reward lists hold beans.
    /// </summary>
    private List<int> _buffIds = new List<int>();
    /// <summary>
    /// Reuses the SoulTrialHp bean, the same type the HP update messages carry.
    /// </summary>
    private List<SoulTrialHp> _hpList = new List<SoulTrialHp>();
    private List<WorldBossRewardItem> _rewardList = new List<WorldBossRewardItem>();
    private WorldBossRewardItem _finalAtkReward = new WorldBossRewardItem();

    public ResWorldBossInfoMessage()
    {
    }

    public override void Serialize(Stream stream) {
        SerializeUtils.WriteBean(stream, _bossInfo);
        SerializeUtils.WriteInt(stream, _soulPrice);
        SerializeUtils.WriteInt(stream, _goldPrice);
        SerializeUtils.WriteInt(stream, _maxUseCharacter);
        SerializeUtils.WriteString(stream, _timeText);
        SerializeUtils.WriteInt(stream, _enterMapLimitTime);
        SerializeUtils.WriteInt(stream, _cannotEnterMapTime);
        SerializeUtils.WriteInt(stream, _buffLevel);
        SerializeUtils.WriteInt(stream, _totalFightTime);
        SerializeUtils.WriteInt(stream, _openLeftTime);
        SerializeUtils.WriteInt(stream, _fightLeftTime);
        // Each list is preceded by its own short count; 2 buff ids, 3 HP entries and 1 reward, for
        // example, put the counts 2, 3 and 1 each just before their items.
        SerializeUtils.WriteShort(stream, (short)_buffIds.Count);
        for (int i = 0; i < _buffIds.Count; i ++) {
            SerializeUtils.WriteInt(stream, _buffIds[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_hpList.Count);
        for (int i = 0; i < _hpList.Count; i ++) {
            SerializeUtils.WriteBean(stream, _hpList[i]);
        }
        SerializeUtils.WriteShort(stream, (short)_rewardList.Count);
        for (int i = 0; i < _rewardList.Count; i ++) {
            SerializeUtils.WriteBean(stream, _rewardList[i]);
        }
        // Written after the reward list, so Deserialize reads it only once the third list is
        // finished, and it is the last thing on the stream.
        SerializeUtils.WriteBean(stream, _finalAtkReward);
    }

    public override void Deserialize(Stream stream) {
        _bossInfo = SerializeUtils.ReadBean<BossInfo>(stream);
        _soulPrice = SerializeUtils.ReadInt(stream);
        _goldPrice = SerializeUtils.ReadInt(stream);
        _maxUseCharacter = SerializeUtils.ReadInt(stream);
        // The string sits between the int fields and must be read exactly here; reading it later
        // would misplace every int after maxUseCharacter.
        _timeText = SerializeUtils.ReadString(stream);
        _enterMapLimitTime = SerializeUtils.ReadInt(stream);
        _cannotEnterMapTime = SerializeUtils.ReadInt(stream);
        _buffLevel = SerializeUtils.ReadInt(stream);
        _totalFightTime = SerializeUtils.ReadInt(stream);
        _openLeftTime = SerializeUtils.ReadInt(stream);
        _fightLeftTime = SerializeUtils.ReadInt(stream);
        // Each list is replaced with a new one before its items are read, so lists handed out
        // earlier by the getters keep their old contents.
        _buffIds = new List<int>();
        // A count of zero skips the loop, and the next read goes straight to the next count.
        int _buffIdsLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _buffIdsLength; i ++) {
            _buffIds.Add(SerializeUtils.ReadInt(stream));
        }
        _hpList = new List<SoulTrialHp>();
        int _hpListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _hpListLength; i ++) {
            _hpList.Add(SerializeUtils.ReadBean<SoulTrialHp>(stream));
        }
        _rewardList = new List<WorldBossRewardItem>();
        int _rewardListLength = (int) SerializeUtils.ReadShort(stream);
        for (int i = 0; i < _rewardListLength; i ++) {
            _rewardList.Add(SerializeUtils.ReadBean<WorldBossRewardItem>(stream));
        }
        _finalAtkReward = SerializeUtils.ReadBean<WorldBossRewardItem>(stream);
    }

    public BossInfo BossInfo {
        get {
            return this._bossInfo;
        }
        set {
            this._bossInfo = value;
        }
    }

    public int SoulPrice {
        get {
            return this._soulPrice;
        }
        set {
            this._soulPrice = value;
        }
    }

    public int GoldPrice {
        get {
            return this._goldPrice;
        }
        set {
            this._goldPrice = value;
        }
    }

    public int MaxUseCharacter {
        get {
            return this._maxUseCharacter;
        }
        set {
            this._maxUseCharacter = value;
        }
    }

    public string TimeText {
        get {
            return this._timeText;
        }
        set {
            this._timeText = value;
        }
    }

    public int EnterMapLimitTime {
        get {
            return this._enterMapLimitTime;
        }
        set {
            this._enterMapLimitTime = value;
        }
    }

    public int CannotEnterMapTime {
        get {
            return this._cannotEnterMapTime;
        }
        set {
            this._cannotEnterMapTime = value;
        }
    }

    public int BuffLevel {
        get {
            return this._buffLevel;
        }
        set {
            this._buffLevel = value;
        }
    }

    public int TotalFightTime {
        get {
            return this._totalFightTime;
        }
        set {
            this._totalFightTime = value;
        }
    }

    public int OpenLeftTime {
        get {
            return this._openLeftTime;
        }
        set {
            this._openLeftTime = value;
        }
    }

    public int FightLeftTime {
        get {
            return this._fightLeftTime;
        }
        set {
            this._fightLeftTime = value;
        }
    }

    /// <summary>
    /// The list getters return the held lists themselves, not copies, so changes made through them
    /// reach the next Serialize.
    /// </summary>
    public List<int> GetBuffIds () {
        return this._buffIds;
    }
    /// <summary>
    /// The setters keep the caller's list, and a null list would make Serialize fail at its Count.
    /// </summary>
    public void SetBuffIds (List<int> buffIds) {
        this._buffIds = buffIds;
    }

    public List<SoulTrialHp> GetHpList () {
        return this._hpList;
    }
    public void SetHpList (List<SoulTrialHp> hpList) {
        this._hpList = hpList;
    }

    public List<WorldBossRewardItem> GetRewardList () {
        return this._rewardList;
    }
    public void SetRewardList (List<WorldBossRewardItem> rewardList) {
        this._rewardList = rewardList;
    }

    public WorldBossRewardItem FinalAtkReward {
        get {
            return this._finalAtkReward;
        }
        set {
            this._finalAtkReward = value;
        }
    }

    public override int GetId () {
        return 965204;
    }
}
