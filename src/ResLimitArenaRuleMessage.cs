using System.IO;

/// <summary>
/// Reply giving the limited arena rule as one int type.
/// </summary>
public class ResLimitArenaRuleMessage : Message {
	
	private int _type;
    
    public ResLimitArenaRuleMessage()
    {
		
    }
    /// <summary>
    /// The payload is one four-byte int.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _type);
				
    }
    public override void Deserialize(Stream stream)
    {
				_type = SerializeUtils.ReadInt(stream);
				
    }
	public int Type {
		get{return _type;}
		set{_type = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 502105;
    }
}
