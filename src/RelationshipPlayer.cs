/*
 * Holds one related player's summary (identity, levels, power, online state, gift flags, guild and
 * arena lineup) and converts it to and from a byte stream through SerializeUtils. It implements
 * IMessageSerialize, so it can be nested inside other messages as a bean. Serialize and
 * Deserialize walk the fields in one fixed order, and that order is the wire format: if the reader
 * and writer disagree on any position, every later field is misread. The arena lineup is the only
 * variable-length part. It is sent as a 16-bit count followed by that many CharacterSimpleInfo
 * beans. The properties and the Get/Set pair expose the fields without any checks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;

// clientMessageCSharp

public class RelationshipPlayer : IMessageSerialize {

    private long _playerId; // 玩家id

    private string _playerName; // 玩家名

    private long _meetTime; // 最近一起参加竞技场的时间

    private int _characterId; // 玩家最强角色的avatar

    private int _stageLevel; // 阶级等级

    private int _growthLevel; // 成长等级

    private int _fightPower; // 战力

    private int _level; // 玩家等级

    private int _offlineTime; // 下线时间，单位（S）, 为0就是在线，>0就是离线

    private int _vip; // VIP等级

    /// <summary>
    /// _giftSend and _giftReceive are bytes rather than bool, so each goes over the wire as a
    /// single byte via WriteByte/ReadByte; only 0 and 1 carry meaning.
    /// </summary>
    private byte _giftSend; // 是否赠送友情点，0false 1true

    private byte _giftReceive; // 是否已经收友情点，0false 1true

    /// <summary>
    /// The absence of a guild has two markers, this id and the empty name below; both are sent
    /// independently and nothing in this class keeps them in step.
    /// </summary>
    private long _gangId; // 公会id 公会id为空时代表没有公会

    private string _gangName; // 公会名称，为""时代表没有公会

    private int _arenaRank; // stubRECORD:ArenaBountyRank

    /// <summary>
    /// Starts as an empty list, so a freshly constructed object serializes with a lineup count of 0
    /// instead of dereferencing null.
    /// </summary>
    private List<CharacterSimpleInfo> _arenaCharacters = new List<CharacterSimpleInfo>(); // stubRECORD:CharacterSimpleInfo

    public RelationshipPlayer()
    {
    }
    
    /// <summary>
    /// Writes the fields in exactly the order Deserialize reads them; a new field must be inserted
    /// at the same position in both methods.
    /// </summary>
    public void Serialize(System.IO.Stream stream) {
        SerializeUtils.WriteLong(stream, _playerId); // 玩家id
        SerializeUtils.WriteString(stream, _playerName); // 玩家名
        SerializeUtils.WriteLong(stream, _meetTime); // 最近一起参加竞技场的时间
        SerializeUtils.WriteInt(stream, _characterId); // 玩家最强角色的avatar
        SerializeUtils.WriteInt(stream, _stageLevel); // 阶级等级
        SerializeUtils.WriteInt(stream, _growthLevel); // 成长等级
        SerializeUtils.WriteInt(stream, _fightPower); // 战力
        SerializeUtils.WriteInt(stream, _level); // 玩家等级
        SerializeUtils.WriteInt(stream, _offlineTime); // 下线时间，单位（S）, 为0就是在线，>0就是离线
        SerializeUtils.WriteInt(stream, _vip); // VIP等级
        SerializeUtils.WriteByte(stream, _giftSend); // 是否赠送友情点，0false 1true
        SerializeUtils.WriteByte(stream, _giftReceive); // 是否已经收友情点，0false 1true
        SerializeUtils.WriteLong(stream, _gangId); // 公会id 公会id为空时代表没有公会
        SerializeUtils.WriteString(stream, _gangName); // 公会名称，为""时代表没有公会
        SerializeUtils.WriteInt(stream, _arenaRank); // stubRECORD:ArenaBountyRank
        // The lineup length is written before its elements: three characters write 3 and then
        // three beans. The count is narrowed from int to short, so only lists of up to 32767
        // entries keep their true length.
        SerializeUtils.WriteShort(stream, (short)_arenaCharacters.Count); // 竞技场角色的最大数目
        for (int i = 0; i < _arenaCharacters.Count; i ++) {
            SerializeUtils.WriteBean(stream, _arenaCharacters[i]); // stubRECORD:CharacterSimpleInfo
        }
    }

    /// <summary>
    /// Reads the fields back in the order Serialize wrote them and overwrites every field, so one
    /// instance can be reused for several reads.
    /// </summary>
    public void Deserialize(System.IO.Stream stream) {
        _playerId = SerializeUtils.ReadLong(stream); // 玩家id
        _playerName = SerializeUtils.ReadString(stream); // 玩家名
        _meetTime = SerializeUtils.ReadLong(stream); // 最近一起参加竞技场的时间
        _characterId = SerializeUtils.ReadInt(stream); // 玩家最强角色的avatar
        _stageLevel = SerializeUtils.ReadInt(stream); // 阶级等级
        _growthLevel = SerializeUtils.ReadInt(stream); // 成长等级
        _fightPower = SerializeUtils.ReadInt(stream); // 战力
        _level = SerializeUtils.ReadInt(stream); // 玩家等级
        _offlineTime = SerializeUtils.ReadInt(stream); // 下线时间，单位（S）, 为0就是在线，>0就是离线
        _vip = SerializeUtils.ReadInt(stream); // VIP等级
        _giftSend = SerializeUtils.ReadByte(stream); // 是否赠送友情点，0false 1true
        _giftReceive = SerializeUtils.ReadByte(stream); // 是否已经收友情点，0false 1true
        _gangId = SerializeUtils.ReadLong(stream); // 公会id 公会id为空时代表没有公会
        _gangName = SerializeUtils.ReadString(stream); // 公会名称，为""时代表没有公会
        _arenaRank = SerializeUtils.ReadInt(stream); // stubRECORD:ArenaBountyRank
        // A fresh list replaces the old one rather than clearing it, so a list handed out earlier
        // by GetArenaCharacters keeps its old contents.
        _arenaCharacters = new List<CharacterSimpleInfo>();
        // The short count is widened to int; a negative value read here makes the loop below run
        // zero times.
        int _arenaCharactersLength = (int) SerializeUtils.ReadShort(stream); // 竞技场角色的最大数目
        for (int i = 0; i < _arenaCharactersLength; i ++) {
            // ReadBean decodes the elements one after another, each consuming the stream up to the
            // start of the next.
            _arenaCharacters.Add(SerializeUtils.ReadBean<CharacterSimpleInfo>(stream)); // stubRECORD:CharacterSimpleInfo
        }
    }

    public long PlayerId {
        get {
            return this._playerId;
        }
        set {
            this._playerId = value;
        }
    }
    public string PlayerName {
        get {
            return this._playerName;
        }
        set {
            this._playerName = value;
        }
    }
    public long MeetTime {
        get {
            return this._meetTime;
        }
        set {
            this._meetTime = value;
        }
    }
    public int CharacterId {
        get {
            return this._characterId;
        }
        set {
            this._characterId = value;
        }
    }
    public int StageLevel {
        get {
            return this._stageLevel;
        }
        set {
            this._stageLevel = value;
        }
    }
    public int GrowthLevel {
        get {
            return this._growthLevel;
        }
        set {
            this._growthLevel = value;
        }
    }
    public int FightPower {
        get {
            return this._fightPower;
        }
        set {
            this._fightPower = value;
        }
    }
    public int Level {
        get {
            return this._level;
        }
        set {
            this._level = value;
        }
    }
    public int OfflineTime {
        get {
            return this._offlineTime;
        }
        set {
            this._offlineTime = value;
        }
    }
    public int Vip {
        get {
            return this._vip;
        }
        set {
            this._vip = value;
        }
    }
    public byte GiftSend {
        get {
            return this._giftSend;
        }
        set {
            this._giftSend = value;
        }
    }
    public byte GiftReceive {
        get {
            return this._giftReceive;
        }
        set {
            this._giftReceive = value;
        }
    }
    public long GangId {
        get {
            return this._gangId;
        }
        set {
            this._gangId = value;
        }
    }
    public string GangName {
        get {
            return this._gangName;
        }
        set {
            this._gangName = value;
        }
    }
    public int ArenaRank {
        get {
            return this._arenaRank;
        }
        set {
            this._arenaRank = value;
        }
    }
    /// <summary>
    /// Returns the live list, not a copy, so changes the caller makes appear in the next Serialize.
    /// </summary>
    public List<CharacterSimpleInfo> GetArenaCharacters () {
        return this._arenaCharacters;
    }
    /// <summary>
    /// Stores the given reference as-is; Serialize needs it to be non-null because it reads Count.
    /// </summary>
    public void SetArenaCharacters (List<CharacterSimpleInfo> arenaCharacters) {
        this._arenaCharacters = arenaCharacters;
    }
}
