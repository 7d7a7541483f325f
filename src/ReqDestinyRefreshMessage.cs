using System.IO;

/// <summary>
/// Refreshes the destiny list; no body. Id 906142.
/// </summary>
public class ReqDestinyRefreshMessage : Message
{
    public ReqDestinyRefreshMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 906142;
    }
}
