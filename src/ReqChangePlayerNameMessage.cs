/*
 * Sends the new player name as its only field, one string each way. This class does no length or
 * content check on it.
 */
using System.IO;

/// <summary>
/// Renames the player; answered by ResChangePlayerNameMessage. Id 917143.
/// </summary>
public class ReqChangePlayerNameMessage : Message
{
    private string _name;

    public ReqChangePlayerNameMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteString(stream, _name);
    }

    public override void Deserialize(Stream stream)
    {
        _name = SerializeUtils.ReadString(stream);
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public override int GetId()
    {
        return 917143;
    }
}
