using System.IO;

/// <summary>
/// Finishes the current special training; no body. Id 917145.
/// </summary>
public class ReqFinishSpecialTrainingMessage : Message
{
    public ReqFinishSpecialTrainingMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 917145;
    }
}
