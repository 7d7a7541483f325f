/*
 * Sends the type, the exp percent and the date in that order, as two ints and then a string.
 * Deserialize reads them back in the same order.
 */
using System.IO;

/// <summary>
/// Buys back missed health or exp of one day; answered by ResBuyHealthResultMessage. Id 813140.
/// </summary>
public class ReqBuyHealthMessage : Message
{
    private int _type;

    private int _expPercent;

    /// <summary>
    /// The date travels as a plain string. This class neither parses nor checks it, so it carries
    /// whatever text the caller sets.
    /// </summary>
    private string _date;

    public ReqBuyHealthMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _type);
        SerializeUtils.WriteInt(stream, _expPercent);
        SerializeUtils.WriteString(stream, _date);
    }

    public override void Deserialize(Stream stream)
    {
        _type = SerializeUtils.ReadInt(stream);
        _expPercent = SerializeUtils.ReadInt(stream);
        _date = SerializeUtils.ReadString(stream);
    }

    public int Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public int ExpPercent
    {
        get { return _expPercent; }
        set { _expPercent = value; }
    }

    public string Date
    {
        get { return _date; }
        set { _date = value; }
    }

    public override int GetId()
    {
        return 813140;
    }
}
