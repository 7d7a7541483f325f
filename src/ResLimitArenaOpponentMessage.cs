using System.IO;

/// <summary>
/// Reply carrying the limited arena opponent bean.
/// </summary>
public class ResLimitArenaOpponentMessage : Message {
	
	private LimitArenaOpponentInfo _oppoInfo;
    
    public ResLimitArenaOpponentMessage()
    {
		
    }
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteBean(stream, _oppoInfo);
				
    }
    /// <summary>
    /// The whole payload is the opponent bean.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_oppoInfo = SerializeUtils.ReadBean<LimitArenaOpponentInfo>(stream);
				
    }
	public LimitArenaOpponentInfo OppoInfo {
		get{return _oppoInfo;}
		set{_oppoInfo = value;}
	}
	
    public override int GetId()
    {
        // Message id. It answers the opponent request.
        return 502101;
    }
}
