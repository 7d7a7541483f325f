using System.IO;

/// <summary>
/// Request to view a limited-time challenge. It carries the same single id as the reward request.
/// </summary>
public class ReqLimitTimeChallengeSeeMessage : Message {
	
	private int _limitTimeChallengeId;
    
    public ReqLimitTimeChallengeSeeMessage()
    {
		
    }
    /// <summary>
    /// The layout matches the reward request exactly. Only the message id tells the two apart.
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
        // Message id. It must differ from the reward request, because the bodies are identical.
        return 314202;
    }
}
