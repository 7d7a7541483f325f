/*
 * Packs a purchase reply as two ints, result then index, and reads them back in that same order,
 * since the stream has no field tags.
 */
using System.IO;

/// <summary>
/// Reply to ReqBuySpecialShopItemMessage: Result 0 is success, then the index. Id 912241.
/// </summary>
public class ResBuySpecialShopItemMessage : Message
{
    private int _result;

    private int _index;

    public ResBuySpecialShopItemMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteInt(stream, _index);
    }

    public override void Deserialize(Stream stream)
    {
        // Swapping these two reads would take the index as the result and judge success from the
        // wrong value.
        _result = SerializeUtils.ReadInt(stream);
        _index = SerializeUtils.ReadInt(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public int Index
    {
        get { return _index; }
        set { _index = value; }
    }

    public override int GetId()
    {
        return 912241;
    }
}
