/*
 * Has the same shape as the gang-name reply: an int result, then a string name, in a fixed order
 * that both methods share.
 */
using System.IO;

/// <summary>
/// Reply to ReqChangePlayerNameMessage: a ChangeNameResult, then the name. Id 917242.
/// </summary>
public class ResChangePlayerNameMessage : Message
{
    private int _result;

    private string _name;

    public ResChangePlayerNameMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        // The string comes second whatever the result, so the reader never has to branch on the
        // result to know how much to read.
        SerializeUtils.WriteString(stream, _name);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _name = SerializeUtils.ReadString(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public string Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public override int GetId()
    {
        return 917242;
    }
}
