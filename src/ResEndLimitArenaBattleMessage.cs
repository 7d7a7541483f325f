using System.IO;

/// <summary>
/// Reply at the end of a limited arena battle, with one int result.
/// </summary>
public class ResEndLimitArenaBattleMessage : Message {
	
	private int _result;
    
    public ResEndLimitArenaBattleMessage()
    {
		
    }
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _result);
				
    }
    /// <summary>
    /// The payload is the four-byte result only.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_result = SerializeUtils.ReadInt(stream);
				
    }
	public int Result {
		get{return _result;}
		set{_result = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 502104;
    }
}
