/*
 * Describes one player's entry as a bean: eleven scalar fields (ints, longs and two strings), then
 * a list of CharacterSimpleInfo beans. Serialize writes the scalars in a fixed sequence, then a
 * short count, then each list element via WriteBean. Deserialize must read that exact sequence,
 * because nothing in the stream marks where one field ends. The list is exposed through a getter
 * and a setter rather than a property, and the getter hands out the live list.
 */
using System;
using System.IO;
using System.Collections.Generic;

public class PlayerFightingRankBean:IMessageSerialize {
        private int _fighting;
    private int _playerLevel;
    private int _characterId;
    private int _stageLevel;
    private int _growthLevel;
    private long _playerId;
    private string _playerName;
    private int _vipLevel;
    private long _gangId;
    private string _gangName;
    private int _arenaRank;
/// <summary>
/// Starts as an empty list, so Serialize writes a zero count on a new instance. Setting it to null
/// through SetArenaCharacters would make Serialize throw when it reads Count.
/// </summary>
private List<CharacterSimpleInfo> _arenaCharacters = new List<CharacterSimpleInfo>();

    public PlayerFightingRankBean() {
    }

    public  void Serialize(System.IO.Stream stream){

                SerializeUtils.WriteInt(stream,_fighting);
                SerializeUtils.WriteInt(stream,_playerLevel);
                SerializeUtils.WriteInt(stream,_characterId);
                SerializeUtils.WriteInt(stream,_stageLevel);
                SerializeUtils.WriteInt(stream,_growthLevel);
                SerializeUtils.WriteLong(stream,_playerId);
                SerializeUtils.WriteString(stream,_playerName);
                SerializeUtils.WriteInt(stream,_vipLevel);
                SerializeUtils.WriteLong(stream,_gangId);
                SerializeUtils.WriteString(stream,_gangName);
                SerializeUtils.WriteInt(stream,_arenaRank);
                // The count is cast to short, so the list must hold at most 32767 entries to be
                // encoded with its real length. For example, two characters write the count 2,
                // then the two beans in list order.
                SerializeUtils.WriteShort(stream, (short) _arenaCharacters.Count);
                for (int i=0; i < _arenaCharacters.Count; i++) {
                    SerializeUtils.WriteBean(stream, _arenaCharacters[i]);
                }	}

    public  void Deserialize(System.IO.Stream stream){
         
                _fighting=SerializeUtils.ReadInt(stream); 
                _playerLevel=SerializeUtils.ReadInt(stream); 
                _characterId=SerializeUtils.ReadInt(stream); 
                _stageLevel=SerializeUtils.ReadInt(stream); 
                _growthLevel=SerializeUtils.ReadInt(stream); 
                _playerId=SerializeUtils.ReadLong(stream); 
                _playerName=SerializeUtils.ReadString(stream); 
                _vipLevel=SerializeUtils.ReadInt(stream); 
                _gangId=SerializeUtils.ReadLong(stream); 
                _gangName=SerializeUtils.ReadString(stream); 
                _arenaRank=SerializeUtils.ReadInt(stream); 
				// A new list replaces the old one on every decode, so a reference taken earlier
				// from GetArenaCharacters does not see the decoded entries.
				_arenaCharacters = new List<CharacterSimpleInfo>();
				// A zero or negative count leaves the list empty, because the loop below then runs
				// no iterations.
				int _arenaCharactersLength = SerializeUtils.ReadShort(stream);
				for (int i=0; i < _arenaCharactersLength; i ++) {
	                _arenaCharacters.Add(SerializeUtils.ReadBean<CharacterSimpleInfo>(stream));
				}	}
    	 
	public int Fighting {
		get { return _fighting; } 
		set { _fighting = value; } 
	}
	public int PlayerLevel {
		get { return _playerLevel; } 
		set { _playerLevel = value; } 
	}
	public int CharacterId {
		get { return _characterId; } 
		set { _characterId = value; } 
	}
	public int StageLevel {
		get { return _stageLevel; } 
		set { _stageLevel = value; } 
	}
	public int GrowthLevel {
		get { return _growthLevel; } 
		set { _growthLevel = value; } 
	}
	public long PlayerId {
		get { return _playerId; } 
		set { _playerId = value; } 
	}
	public string PlayerName {
		get { return _playerName; } 
		set { _playerName = value; } 
	}
	public int VipLevel {
		get { return _vipLevel; } 
		set { _vipLevel = value; } 
	}
	public long GangId {
		get { return _gangId; } 
		set { _gangId = value; } 
	}
	public string GangName {
		get { return _gangName; } 
		set { _gangName = value; } 
	}
	public int ArenaRank {
		get { return _arenaRank; } 
		set { _arenaRank = value; } 
	}
		/// <summary>
		/// Returns the field itself, so adding to or removing from the returned list changes what
		/// the next Serialize writes.
		/// </summary>
		public List<CharacterSimpleInfo> GetArenaCharacters() {
		return _arenaCharacters;
	}
	
	public void SetArenaCharacters(List<CharacterSimpleInfo> arenaCharacters) {
		_arenaCharacters = arenaCharacters;
	}
}
