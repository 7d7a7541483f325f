using System.IO;

/// <summary>
/// Reply to the view request, carrying the challenge info bean.
/// </summary>
public class ResLimitTimeChallengeInfoBySeeMessage : Message {
	
	private LimitTimeChallengeInfoIns _limitTimeChallengeInfoIns;
    
    public ResLimitTimeChallengeInfoBySeeMessage()
    {
		
    }
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteBean(stream, _limitTimeChallengeInfoIns);
				
    }
    /// <summary>
    /// The whole payload is the info bean, read with its own type.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_limitTimeChallengeInfoIns = SerializeUtils.ReadBean<LimitTimeChallengeInfoIns>(stream);
				
    }
	public LimitTimeChallengeInfoIns LimitTimeChallengeInfoIns {
		get{return _limitTimeChallengeInfoIns;}
		set{_limitTimeChallengeInfoIns = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply, in the 3141xx reply range.
        return 314104;
    }
}
