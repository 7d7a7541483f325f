using System.IO;

/// <summary>
/// Tells that the daily missions were reset (a new day); no body. Id 904280.
/// </summary>
public class ResRefreshDailyMissionMessage : Message
{
    public ResRefreshDailyMissionMessage() { }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 904280;
    }
}
