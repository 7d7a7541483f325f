/*
 * Carries four strings and one int as a flat record. Serialize writes them in field order and
 * Deserialize reads them back in the same order, so the two methods must change together whenever
 * a field is added, removed or moved.
 */
using System.IO;

/// <summary>
/// The debug settings of the account: the CDN and server list addresses, the game version and the
/// debug flag (0 is on). Id 918241.
/// </summary>
public class ResDebugMessage : Message
{
    private string _cdn1;

    private string _cdn2;

    private string _serverlistUrl;

    private string _gameVersion;

    private int _debug;

    public ResDebugMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteString(stream, _cdn1);
        SerializeUtils.WriteString(stream, _cdn2);
        SerializeUtils.WriteString(stream, _serverlistUrl);
        SerializeUtils.WriteString(stream, _gameVersion);
        // The int comes last, after all four strings, so a reader that gets the size of any string
        // wrong also misreads this value.
        SerializeUtils.WriteInt(stream, _debug);
    }

    public override void Deserialize(Stream stream)
    {
        // Every field is overwritten from the stream, so no earlier value survives a read.
        _cdn1 = SerializeUtils.ReadString(stream);
        _cdn2 = SerializeUtils.ReadString(stream);
        _serverlistUrl = SerializeUtils.ReadString(stream);
        _gameVersion = SerializeUtils.ReadString(stream);
        _debug = SerializeUtils.ReadInt(stream);
    }

    public string Cdn1
    {
        get { return _cdn1; }
        set { _cdn1 = value; }
    }

    public string Cdn2
    {
        get { return _cdn2; }
        set { _cdn2 = value; }
    }

    public string ServerlistUrl
    {
        get { return _serverlistUrl; }
        set { _serverlistUrl = value; }
    }

    public string GameVersion
    {
        get { return _gameVersion; }
        set { _gameVersion = value; }
    }

    public int Debug
    {
        get { return _debug; }
        set { _debug = value; }
    }

    public override int GetId()
    {
        return 918241;
    }
}
