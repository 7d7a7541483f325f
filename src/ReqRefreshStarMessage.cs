using System.IO;

/// <summary>
/// Asks to raise the stars of the escort cargo: RefreshStar 1 raises it to the top at once. Id 810180.
/// </summary>
public class ReqRefreshStarMessage : Message
{
    private int _refreshStar;

    public ReqRefreshStarMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _refreshStar);
    }

    public override void Deserialize(Stream stream)
    {
        _refreshStar = SerializeUtils.ReadInt(stream);
    }

    public int RefreshStar
    {
        get { return _refreshStar; }
        set { _refreshStar = value; }
    }

    public override int GetId()
    {
        return 810180;
    }
}
