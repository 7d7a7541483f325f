using System.IO;
using System.Collections.Generic;

/// <summary>
/// Request to start a limited arena battle with a chosen set of characters.
/// </summary>
public class ReqStartLimitArenaBattleMessage : Message {
	
	private List<int> _characterIds = new List<int>();
    
    public ReqStartLimitArenaBattleMessage()
    {
		
    }
    /// <summary>
    /// A short count is followed by one int per character. The list must stay within 32767 entries.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteShort(stream, (short)_characterIds.Count);
		foreach(int tmp0 in _characterIds){
					SerializeUtils.WriteInt(stream, tmp0);
		}
				
    }
    /// <summary>
    /// Ids are appended to the existing list, so deserialize into a fresh instance.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
						int  tmp0 = SerializeUtils.ReadShort(stream);
		for (int j = 0; j < tmp0; j++) {
			int  temp = SerializeUtils.ReadInt(stream);
			_characterIds.Add(temp);
		}
				
    }
	public List<int> GetCharacterIds() {
		return _characterIds;
	}
	public void SetCharacterIds(List<int> characterIds) {
		_characterIds = characterIds;
	}
	
    public override int GetId()
    {
        // Message id for this request.
        return 502202;
    }
}
