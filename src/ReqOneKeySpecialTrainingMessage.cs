using System.IO;

/// <summary>
/// Asks to open every box of the current special training at once; no body; answered by
/// ResOneKeySpecialTrainingMessage. Id 917180.
/// </summary>
public class ReqOneKeySpecialTrainingMessage : Message
{
    public ReqOneKeySpecialTrainingMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 917180;
    }
}
