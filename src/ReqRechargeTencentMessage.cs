/*
 * Carries the payment proof in a fixed order: three strings for open id, open key and pay token,
 * an int product id, four strings for amount, zone id, pf and pf key, then an int type.
 * Deserialize reads the same nine values in the same order. Amount and zone id travel as strings,
 * not numbers, so the receiver gets the exact text that was set.
 */
using System.IO;

/// <summary>
/// Tells the server that a Tencent payment went through, with the payment's tokens, so it can check it
/// and deliver. Id 912181.
/// </summary>
public class ReqRechargeTencentMessage : Message
{
    /// <summary>
    /// None of the string fields has an initializer, so each starts null until its setter is
    /// called, unlike the empty defaults in ReqPlatFormLoginMessage.
    /// </summary>
    private string _openId;

    private string _openKey;

    private string _payToken;

    private int _productId;

    private string _amt;

    private string _zoneid;

    private string _pf;

    private string _pfkey;

    private int _type;

    public ReqRechargeTencentMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteString(stream, _openId);
        SerializeUtils.WriteString(stream, _openKey);
        SerializeUtils.WriteString(stream, _payToken);
        // ProductId and Type are the only ints in the body; moving either one changes how every
        // later field is read.
        SerializeUtils.WriteInt(stream, _productId);
        SerializeUtils.WriteString(stream, _amt);
        SerializeUtils.WriteString(stream, _zoneid);
        SerializeUtils.WriteString(stream, _pf);
        SerializeUtils.WriteString(stream, _pfkey);
        SerializeUtils.WriteInt(stream, _type);
    }

    public override void Deserialize(Stream stream)
    {
        _openId = SerializeUtils.ReadString(stream);
        _openKey = SerializeUtils.ReadString(stream);
        _payToken = SerializeUtils.ReadString(stream);
        _productId = SerializeUtils.ReadInt(stream);
        _amt = SerializeUtils.ReadString(stream);
        _zoneid = SerializeUtils.ReadString(stream);
        _pf = SerializeUtils.ReadString(stream);
        _pfkey = SerializeUtils.ReadString(stream);
        _type = SerializeUtils.ReadInt(stream);
    }

    public string OpenId
    {
        get { return _openId; }
        set { _openId = value; }
    }

    public string OpenKey
    {
        get { return _openKey; }
        set { _openKey = value; }
    }

    public string PayToken
    {
        get { return _payToken; }
        set { _payToken = value; }
    }

    public int ProductId
    {
        get { return _productId; }
        set { _productId = value; }
    }

    public string Amt
    {
        get { return _amt; }
        set { _amt = value; }
    }

    public string Zoneid
    {
        get { return _zoneid; }
        set { _zoneid = value; }
    }

    public string Pf
    {
        get { return _pf; }
        set { _pf = value; }
    }

    public string Pfkey
    {
        get { return _pfkey; }
        set { _pfkey = value; }
    }

    public int Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public override int GetId()
    {
        return 912181;
    }
}
