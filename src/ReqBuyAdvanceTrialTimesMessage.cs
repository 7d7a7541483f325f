/*
 * Message with no body: Serialize and Deserialize touch no bytes, so only the ID from GetId
 * identifies it.
 */
using UnityEngine;

public class ReqBuyAdvanceTrialTimesMessage : Message
{

    public ReqBuyAdvanceTrialTimesMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
    }

    public override void Deserialize(System.IO.Stream stream)
    {
    }

    public override int GetId()
    {
        return 224202;
    }
}
