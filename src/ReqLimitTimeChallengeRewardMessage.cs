using System.IO;

/// <summary>
/// Request to claim the reward of a limited-time challenge by its id.
/// </summary>
public class ReqLimitTimeChallengeRewardMessage : Message {
	
	private int _limitTimeChallengeId;
    
    public ReqLimitTimeChallengeRewardMessage()
    {
		
    }
    /// <summary>
    /// The payload is one int challenge id, four bytes.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _limitTimeChallengeId);
				
    }
    public override void Deserialize(Stream stream)
    {
				_limitTimeChallengeId = SerializeUtils.ReadInt(stream);
				
    }
	public int LimitTimeChallengeId {
		get{return _limitTimeChallengeId;}
		set{_limitTimeChallengeId = value;}
	}
	
    public override int GetId()
    {
        // Message id. It sits in the 3142xx request range next to the view request.
        return 314201;
    }
}
