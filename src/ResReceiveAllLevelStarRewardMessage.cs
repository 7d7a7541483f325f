using System.IO;

/// <summary>
/// Reply to the claim-all star reward request. It echoes the difficulty and adds a state.
/// </summary>
public class ResReceiveAllLevelStarRewardMessage : Message {
	
	private int _difficulty;
	private int _state;
    
    public ResReceiveAllLevelStarRewardMessage()
    {
		
    }
    /// <summary>
    /// Difficulty comes before state, both ints, eight bytes in all.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _difficulty);
		SerializeUtils.WriteInt(stream, _state);
				
    }
    public override void Deserialize(Stream stream)
    {
				_difficulty = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
				
    }
	public int Difficulty {
		get{return _difficulty;}
		set{_difficulty = value;}
	}
	public int State {
		get{return _state;}
		set{_state = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 102106;
    }
}
