/*
 * Carries an int result followed by a string name, written and read in that order.
 */
using System.IO;

/// <summary>
/// Reply to ReqChangeGangNameMessage: a ChangeGangNameResult, then the name. Id 909241.
/// </summary>
public class ResChangeGangNameMessage : Message
{
    private int _result;

    /// <summary>
    /// Left null until it is set or deserialized.
    /// </summary>
    private string _gangName;

    public ResChangeGangNameMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        // The name is written after the result, so even a failed change sends a string field and
        // the reader always reads one.
        SerializeUtils.WriteString(stream, _gangName);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        _gangName = SerializeUtils.ReadString(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public string GangName
    {
        get { return _gangName; }
        set { _gangName = value; }
    }

    public override int GetId()
    {
        return 909241;
    }
}
