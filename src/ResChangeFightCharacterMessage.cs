/*
 * Sends an int result, then one CharacterAttributeInfo bean, and Deserialize reads them back in
 * that order.
 */
using System.IO;

/// <summary>
/// Reply to ReqChangeFightCharacterMessage: Result 0 is success, then the new fighter's attributes.
/// Id 901240.
/// </summary>
public class ResChangeFightCharacterMessage : Message
{
    private int _result;

    /// <summary>
    /// Starts as an empty bean so a reply built without setting it still has one to write.
    /// </summary>
    private CharacterAttributeInfo _characterAttributeInfo = new CharacterAttributeInfo();

    public ResChangeFightCharacterMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteInt(stream, _result);
        SerializeUtils.WriteBean(stream, _characterAttributeInfo);
    }

    public override void Deserialize(Stream stream)
    {
        _result = SerializeUtils.ReadInt(stream);
        // The attribute bean is read whatever the result, because the writer always emits it after
        // the result.
        _characterAttributeInfo = SerializeUtils.ReadBean<CharacterAttributeInfo>(stream);
    }

    public int Result
    {
        get { return _result; }
        set { _result = value; }
    }

    public CharacterAttributeInfo CharacterAttributeInfo
    {
        get { return _characterAttributeInfo; }
        set { _characterAttributeInfo = value; }
    }

    public override int GetId()
    {
        return 901240;
    }
}
