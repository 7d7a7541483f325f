using System.IO;

/// <summary>
/// Request to auto-clear a level a given number of times.
/// </summary>
public class ReqMopMessage : Message {
	
	private int _levelDifficultyId;
	private int _num;
    
    public ReqMopMessage()
    {
		
    }
    /// <summary>
    /// Layout: int level difficulty id, then int count. Eight bytes in all.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _levelDifficultyId);
		SerializeUtils.WriteInt(stream, _num);
				
    }
    public override void Deserialize(Stream stream)
    {
				_levelDifficultyId = SerializeUtils.ReadInt(stream);
		_num = SerializeUtils.ReadInt(stream);
				
    }
	public int LevelDifficultyId {
		get{return _levelDifficultyId;}
		set{_levelDifficultyId = value;}
	}
	public int Num {
		get{return _num;}
		set{_num = value;}
	}
	
    public override int GetId()
    {
        // Message id for this request. It must stay unique among request types.
        return 102203;
    }
}
