using System.IO;

/// <summary>
/// Tells the server the player bound his phone number, with the new uid the phone sign-up gave. Id
/// 940180.
/// </summary>
public class ReqPhoneRegSuccessMessage : Message
{
    private string _phoneNum;

    private string _newUid;

    public ReqPhoneRegSuccessMessage() { }

    public override void Serialize(Stream stream)
    {
        SerializeUtils.WriteString(stream, _phoneNum);
        SerializeUtils.WriteString(stream, _newUid);
    }

    public override void Deserialize(Stream stream)
    {
        _phoneNum = SerializeUtils.ReadString(stream);
        _newUid = SerializeUtils.ReadString(stream);
    }

    public string PhoneNum
    {
        get { return _phoneNum; }
        set { _phoneNum = value; }
    }

    public string NewUid
    {
        get { return _newUid; }
        set { _newUid = value; }
    }

    public override int GetId()
    {
        return 940180;
    }
}
