/*
 * Wraps one chat GM command as request 918180, whose whole body is that single string.
 */
using System.IO;

/// <summary>
/// Sends a GM command typed in the chat. Id 918180.
/// </summary>
public class ReqPlayerGmMessage : Message
{
    private string _command;

    public ReqPlayerGmMessage() { }

    public override void Serialize(Stream stream)
    {
        // Deserialize reads exactly one string back, so the body must stay this one field.
        SerializeUtils.WriteString(stream, _command);
    }

    public override void Deserialize(Stream stream)
    {
        _command = SerializeUtils.ReadString(stream);
    }

    public string Command
    {
        get { return _command; }
        set { _command = value; }
    }

    public override int GetId()
    {
        return 918180;
    }
}
