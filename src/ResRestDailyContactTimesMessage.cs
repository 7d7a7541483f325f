/*
 * Message with no body: Serialize writes nothing and Deserialize reads nothing, so only the fixed
 * GetId number identifies it.
 */
using System.IO;
using UnityEngine;

public class ResRestDailyContactTimesMessage : Message {
    public ResRestDailyContactTimesMessage()
    {
    }

    public override void Serialize(Stream stream)
    {
    }

    public override void Deserialize(Stream stream)
    {
    }

    public override int GetId()
    {
        return 831203;
    }
}
