using System.IO;

/// <summary>
/// Request to claim a limited arena reward by id.
/// </summary>
public class ReqLimitArenaRewardMessage : Message {
	
	private int _rewardId;
    
    public ReqLimitArenaRewardMessage()
    {
		
    }
    /// <summary>
    /// The payload is one int reward id.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _rewardId);
				
    }
    public override void Deserialize(Stream stream)
    {
				_rewardId = SerializeUtils.ReadInt(stream);
				
    }
	public int RewardId {
		get{return _rewardId;}
		set{_rewardId = value;}
	}
	
    public override int GetId()
    {
        // Message id for this request.
        return 502204;
    }
}
