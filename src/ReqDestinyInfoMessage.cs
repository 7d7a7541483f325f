using System.IO;

/// <summary>
/// Asks for the destiny list; no body. Id 906141.
/// </summary>
public class ReqDestinyInfoMessage : Message
{
    public ReqDestinyInfoMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 906141;
    }
}
