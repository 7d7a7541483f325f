using System.IO;

/// <summary>
/// Reply to the enter-level request, carrying a single int result code.
/// </summary>
public class ResEnterLevelMessage : Message {
	
	private int _msg;
    
    public ResEnterLevelMessage()
    {
		
    }
    public override void Serialize(Stream stream)
    {
				SerializeUtils.WriteInt(stream, _msg);
				
    }
    /// <summary>
    /// The payload is one int of four bytes. The meaning of each code is set by the peer.
    /// </summary>
    public override void Deserialize(Stream stream)
    {
				_msg = SerializeUtils.ReadInt(stream);
				
    }
	public int Msg {
		get{return _msg;}
		set{_msg = value;}
	}
	
    public override int GetId()
    {
        // Message id for this reply.
        return 102103;
    }
}
