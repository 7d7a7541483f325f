using System.IO;

/// <summary>
/// Request to refresh the limited arena. It has an empty body.
/// </summary>
public class ReqRefreshLimitArenaMessage : Message {
	
    public ReqRefreshLimitArenaMessage()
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
        return 502203;
    }
}
