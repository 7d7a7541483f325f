using System.IO;

/// <summary>
/// Request to claim one star reward within a scene at a given difficulty.
/// </summary>
public class ReqReceiveLevelStarRewardMessage : Message {
	
	private int _difficulty;
	private int _sceneId;
	private int _rewardId;
    
    public ReqReceiveLevelStarRewardMessage()
    {
		
    }
    /// <summary>
    /// Layout: difficulty, scene id, reward id, each an int, twelve bytes in all. The order must
    /// match the peer.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _difficulty);
		SerializeUtils.WriteInt(stream, _sceneId);
		SerializeUtils.WriteInt(stream, _rewardId);
				
    }
    public override void Deserialize(Stream stream)
    {
				_difficulty = SerializeUtils.ReadInt(stream);
		_sceneId = SerializeUtils.ReadInt(stream);
		_rewardId = SerializeUtils.ReadInt(stream);
				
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
	
    public override int GetId()
    {
        // Message id for this request.
        return 102205;
    }
}
