using System.IO;

/// <summary>
/// Request to auto-clear the limited arena. It has an empty body.
/// </summary>
public class ReqMopLimitArenaMessage : Message {
	
    public ReqMopLimitArenaMessage()
    {
		
    }
    public override void Serialize(Stream stream)
    {
		
    }
    public override void Deserialize(Stream stream)
    {
		
    }
	
    public override int GetId()
    {
        // Message id for this request.
        return 502205;
    }
}
