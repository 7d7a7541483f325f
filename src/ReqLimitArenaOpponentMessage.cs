using System.IO;

/// <summary>
/// Request for a limited arena opponent. It carries no fields, so only the id goes out.
/// </summary>
public class ReqLimitArenaOpponentMessage : Message {
	
    public ReqLimitArenaOpponentMessage()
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
        // Message id. An empty body means the id alone identifies the request.
        return 502201;
    }
}
