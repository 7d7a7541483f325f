/*
 * Carries the code text as a single string. The field has no initializer, so it starts null until
 * ExchangeCode is set, and Deserialize replaces it with whatever string the stream holds.
 */
using System.IO;

/// <summary>
/// Redeems an exchange code; answered by ResExchangeCodeRewardMessage. Id 903143.
/// </summary>
public class ReqExchangeCodeRewardMessage : Message
{
    private string _exchangeCode;

    public ReqExchangeCodeRewardMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteString(stream, _exchangeCode);
    }

    public override void Deserialize(Stream stream)
    {
        _exchangeCode = SerializeUtils.ReadString(stream);
    }

    public string ExchangeCode
    {
        get { return _exchangeCode; }
        set { _exchangeCode = value; }
    }

    public override int GetId()
    {
        return 903143;
    }
}
