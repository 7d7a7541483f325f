using System.IO;

/// <summary>
/// Reply giving a wait time in seconds for the limited arena.
/// </summary>
public class ResLimitArenaWaitSecondsMessage : Message {
	
	private int _seconds;
    
    public ResLimitArenaWaitSecondsMessage()
    {
		
    }
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _seconds);
				
    }
    /// <summary>
    /// The value is one int of seconds, read as is with no unit conversion.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_seconds = SerializeUtils.ReadInt(stream);
				
    }
	public int Seconds {
		get{return _seconds;}
		set{_seconds = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 502106;
    }
}
