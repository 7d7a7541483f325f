/*
 * Carries the suggestion as one string, the whole body; the field starts null until SuggestMsg is
 * set, and Deserialize replaces it with the string read from the stream.
 */
using System.IO;

/// <summary>
/// Sends the player's suggestion text to the GM. Id 917185.
/// </summary>
public class ReqPlayerSuggestToGMMessage : Message
{
    private string _suggestMsg;

    public ReqPlayerSuggestToGMMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteString(stream, _suggestMsg);
    }

    public override void Deserialize(Stream stream)
    {
        _suggestMsg = SerializeUtils.ReadString(stream);
    }

    public string SuggestMsg
    {
        get { return _suggestMsg; }
        set { _suggestMsg = value; }
    }

    public override int GetId()
    {
        return 917185;
    }
}
