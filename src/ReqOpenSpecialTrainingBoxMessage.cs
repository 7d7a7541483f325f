using System.IO;

/// <summary>
/// Asks to open the special training box at BoxIndex; answered by ResOpenSpecialTrainingBoxMessage. Id
/// 917181.
/// </summary>
public class ReqOpenSpecialTrainingBoxMessage : Message
{
    private int _boxIndex;

    public ReqOpenSpecialTrainingBoxMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _boxIndex);
    }

    public override void Deserialize(Stream stream)
    {
        _boxIndex = SerializeUtils.ReadInt(stream);
    }

    public int BoxIndex
    {
        get { return _boxIndex; }
        set { _boxIndex = value; }
    }

    public override int GetId()
    {
        return 917181;
    }
}
