using System.IO;

/// <summary>
/// Reply to a single-scene reward claim. It echoes difficulty and scene id, then gives a state.
/// </summary>
public class ResReceiveLevelRewardMessage : Message {
	
	private int _difficulty;
	private int _sceneId;
	private int _state;
    
    public ResReceiveLevelRewardMessage()
    {
		
    }
    /// <summary>
    /// Layout: difficulty, scene id, state, each an int. The order must match the peer.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _difficulty);
		SerializeUtils.WriteInt(stream, _sceneId);
		SerializeUtils.WriteInt(stream, _state);
				
    }
    public override void Deserialize(Stream stream)
    {
				_difficulty = SerializeUtils.ReadInt(stream);
		_sceneId = SerializeUtils.ReadInt(stream);
		_state = SerializeUtils.ReadInt(stream);
				
    }
	public int Difficulty {
		get{return _difficulty;}
		set{_difficulty = value;}
	}
	public int SceneId {
		get{return _sceneId;}
		set{_sceneId = value;}
	}
	public int State {
		get{return _state;}
		set{_state = value;}
	}
	
    public override int GetId()
    {
        // Message id that selects this class when reading.
        return 102104;
    }
}
