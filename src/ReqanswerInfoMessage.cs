/// <summary>
/// Message with no payload; both serialize methods are empty and GetId alone tells it apart from
/// the other message types.
/// </summary>
public class ReqanswerInfoMessage : Message
{

    public ReqanswerInfoMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
    }

    public override void Deserialize(System.IO.Stream stream)
    {
    }

    public override int GetId()
    {
        return 808106;
    }
}
