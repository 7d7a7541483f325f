using System.IO;

/// <summary>
/// Request to claim the reward for one scene at a given difficulty.
/// </summary>
public class ReqReceiveLevelRewardMessage : Message {
	
	private int _difficulty;
	private int _sceneId;
    
    public ReqReceiveLevelRewardMessage()
    {
		
    }
    /// <summary>
    /// Difficulty is written before scene id. Swapping the two would change what is claimed.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _difficulty);
		SerializeUtils.WriteInt(stream, _sceneId);
				
    }
    public override void Deserialize(Stream stream)
    {
				_difficulty = SerializeUtils.ReadInt(stream);
		_sceneId = SerializeUtils.ReadInt(stream);
				
    }
	public int Difficulty {
		get{return _difficulty;}
		set{_difficulty = value;}
	}
	public int SceneId {
		get{return _sceneId;}
		set{_sceneId = value;}
	}
	
    public override int GetId()
    {
        // Message id for this request.
        return 102204;
    }
}
