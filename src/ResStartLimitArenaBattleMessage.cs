using System.IO;

/// <summary>
/// Reply to the start-battle request, with one int result.
/// </summary>
public class ResStartLimitArenaBattleMessage : Message {
	
	private int _result;
    
    public ResStartLimitArenaBattleMessage()
    {
		
    }
    /// <summary>
    /// The payload is the four-byte result only.
    /// </summary>
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _result);
				
    }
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
        return 502102;
    }
}
