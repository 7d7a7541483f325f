/*
 * Sends the id of the character whose stage is raised as a single int. Deserialize reads that int
 * back, and the message carries nothing else.
 */
using System.IO;

/// <summary>
/// Raises a character's stage; answered by ResCharacterStageUpMessage. Id 917144.
/// </summary>
public class ReqCharacterStageUpMessage : Message
{
    private int _charId;

    public ReqCharacterStageUpMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _charId);
    }

    public override void Deserialize(Stream stream)
    {
        _charId = SerializeUtils.ReadInt(stream);
    }

    public int CharId
    {
        get { return _charId; }
        set { _charId = value; }
    }

    public override int GetId()
    {
        return 917144;
    }
}
