/*
 * Carries a battle start request: one int character id and two lists, one of ints and one of
 * longs, encoded by SerializeUtils. Each list goes out as a short count followed by its elements.
 * Deserialize reads the int, then the int list, then the long list in that same order, so
 * reordering either method breaks the other.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// 开始回忆之路战斗
/// </summary>
public class ReqStartMemoryRoadBattleMessage : Message{
	private int _characterId;
	private List<int> _supportCharacterId = new List<int>();
	private List<long> _supportOtherPlayerId = new List<long>();
	
	public ReqStartMemoryRoadBattleMessage(){
	}
	 
	public override void Serialize(Stream stream){		
		SerializeUtils.WriteInt(stream, _characterId);		
		// The count is cast to short, so each list must hold at most 32767 entries for the reader
		// to see the same length.
		SerializeUtils.WriteShort(stream, (short)_supportCharacterId.Count);
		foreach(int v in _supportCharacterId)
		{
			SerializeUtils.WriteInt(stream, v);
		}		
		SerializeUtils.WriteShort(stream, (short)_supportOtherPlayerId.Count);
		foreach(long v in _supportOtherPlayerId)
		{
			SerializeUtils.WriteLong(stream, v);
		}					 
	}
	
	public override void Deserialize(Stream stream){		
		_characterId = SerializeUtils.ReadInt(stream);		 
		// Values are appended to the lists already held, so decode into a fresh instance.
		int _supportCharacterId_length = SerializeUtils.ReadShort(stream);
		for(int _supportCharacterIdI = 0; _supportCharacterIdI < _supportCharacterId_length; _supportCharacterIdI++){
			_supportCharacterId.Add(SerializeUtils.ReadInt(stream));
		}			
		int _supportOtherPlayerId_length = SerializeUtils.ReadShort(stream);
		for(int _supportOtherPlayerIdI = 0; _supportOtherPlayerIdI < _supportOtherPlayerId_length; _supportOtherPlayerIdI++){
			_supportOtherPlayerId.Add(SerializeUtils.ReadLong(stream));
		}				 
	}
	
	/// <summary>
	/// 援护主角
	/// </summary>
	public int CharacterId{
		get{ return _characterId; }
		set{ _characterId = value; }
	}
	/// <summary>
	/// 宠物援护
	/// </summary>
	public List<int> GetSupportCharacterId(){ return _supportCharacterId; }
	/// <summary>
	/// The setters store the caller's list itself; later changes to that list show up in the next
	/// Serialize.
	/// </summary>
	public void SetSupportCharacterId(List<int> supportCharacterId){ _supportCharacterId = supportCharacterId; }
	/// <summary>
	/// 好友援护
	/// </summary>
	public List<long> GetSupportOtherPlayerId(){ return _supportOtherPlayerId; }
	public void SetSupportOtherPlayerId(List<long> supportOtherPlayerId){ _supportOtherPlayerId = supportOtherPlayerId; }
	public override int GetId(){
		return 220201;   
	}
}
