using System.IO;

/// <summary>
/// Reply to a star reward claim. It echoes the request's three ids and then a state.
/// </summary>
public class ResReceiveLevelStarRewardMessage : Message {
	
	private int _difficulty;
	private int _sceneId;
	private int _rewardId;
	private int _state;
    
    public ResReceiveLevelStarRewardMessage()
    {
		
    }
    /// <summary>
    /// The first three ints mirror the request's order and state is last, sixteen bytes in all.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _difficulty);
		SerializeUtils.WriteInt(stream, _sceneId);
		SerializeUtils.WriteInt(stream, _rewardId);
		SerializeUtils.WriteInt(stream, _state);
				
    }
    public override void Deserialize(Stream stream)
    {
				_difficulty = SerializeUtils.ReadInt(stream);
		_sceneId = SerializeUtils.ReadInt(stream);
		_rewardId = SerializeUtils.ReadInt(stream);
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
	public int RewardId {
		get{return _rewardId;}
		set{_rewardId = value;}
	}
	public int State {
		get{return _state;}
		set{_state = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 102105;
    }
}
