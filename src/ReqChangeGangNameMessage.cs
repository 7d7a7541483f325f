/*
 * Sends one string, the new gang name, written by WriteString and read back by ReadString. This
 * class does no length or content check on it.
 */
using System.IO;

/// <summary>
/// Renames the gang; answered by ResChangeGangNameMessage. Id 909140.
/// </summary>
public class ReqChangeGangNameMessage : Message
{
    private string _gangName;

    public ReqChangeGangNameMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteString(stream, _gangName);
    }

    public override void Deserialize(Stream stream)
    {
        _gangName = SerializeUtils.ReadString(stream);
    }

    public string GangName
    {
        get { return _gangName; }
        set { _gangName = value; }
    }

    public override int GetId()
    {
        return 909140;
    }
}
