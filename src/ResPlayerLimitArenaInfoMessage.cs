using System.IO;

/// <summary>
/// Reply carrying the player's limited arena info bean.
/// </summary>
public class ResPlayerLimitArenaInfoMessage : Message {
	
	private LimitArenaInfo _limitArenaInfo;
    
    public ResPlayerLimitArenaInfoMessage()
    {
		
    }
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteBean(stream, _limitArenaInfo);
				
    }
    /// <summary>
    /// The whole payload is the info bean.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_limitArenaInfo = SerializeUtils.ReadBean<LimitArenaInfo>(stream);
				
    }
	public LimitArenaInfo LimitArenaInfo {
		get{return _limitArenaInfo;}
		set{_limitArenaInfo = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 502103;
    }
}
