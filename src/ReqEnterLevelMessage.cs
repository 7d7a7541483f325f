using System.IO;
using System.Collections.Generic;

/// <summary>
/// Request to enter a level, sent with the chosen character and any support characters and players.
/// The wire order is the field order written in Serialize.
/// </summary>
public class ReqEnterLevelMessage : Message {
	
	private int _levelDifficultyId;
	private int _characterId;
	private List<int> _supportCharacterId = new List<int>();
	private List<long> _supportPlayerId = new List<long>();
    
    public ReqEnterLevelMessage()
    {
		
    }
    /// <summary>
    /// Layout: int level difficulty id, int character id, then two lists. Each list is a short
    /// count followed by its items.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _levelDifficultyId);
		SerializeUtils.WriteInt(stream, _characterId);
				// The count goes out as a short, so each list must stay within 32767 entries for
				// the prefix to match the items that follow.
				SerializeUtils.WriteShort(stream, (short)_supportCharacterId.Count);
		foreach(int tmp0 in _supportCharacterId){
					SerializeUtils.WriteInt(stream, tmp0);
		}
				// The player list is written after the character list. Each entry is a long, so an
				// entry takes eight bytes, not four.
				SerializeUtils.WriteShort(stream, (short)_supportPlayerId.Count);
		foreach(long tmp1 in _supportPlayerId){
					SerializeUtils.WriteLong(stream, tmp1);
		}
				
    }
    /// <summary>
    /// Reads must mirror Serialize field for field. Items are appended to the existing lists, so
    /// deserialize into a fresh instance.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_levelDifficultyId = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
						// A count of zero leaves the list untouched and reads nothing more for it.
						int  tmp0 = SerializeUtils.ReadShort(stream);
		for (int j = 0; j < tmp0; j++) {
			int  temp = SerializeUtils.ReadInt(stream);
			_supportCharacterId.Add(temp);
		}
						int  tmp1 = SerializeUtils.ReadShort(stream);
		for (int k = 0; k < tmp1; k++) {
			long  temp = SerializeUtils.ReadLong(stream);
			_supportPlayerId.Add(temp);
		}
				
    }
	public int LevelDifficultyId {
		get{return _levelDifficultyId;}
		set{_levelDifficultyId = value;}
	}
	public int CharacterId {
		get{return _characterId;}
		set{_characterId = value;}
	}
	public List<int> GetSupportCharacterId() {
		return _supportCharacterId;
	}
	public void SetSupportCharacterId(List<int> supportCharacterId) {
		_supportCharacterId = supportCharacterId;
	}
	public List<long> GetSupportPlayerId() {
		return _supportPlayerId;
	}
	public void SetSupportPlayerId(List<long> supportPlayerId) {
		_supportPlayerId = supportPlayerId;
	}
	
    public override int GetId()
    {
        // Message id that pairs this class with its wire format. The value must match the peer
        // exactly.
        return 102201;
    }
}
