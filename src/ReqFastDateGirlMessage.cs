using System.IO;

/// <summary>
/// Dates every girl at once; no body. Id 910140.
/// </summary>
public class ReqFastDateGirlMessage : Message
{
    public ReqFastDateGirlMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 910140;
    }
}
