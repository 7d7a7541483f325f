/*
 * Message with no body: nothing is written or read, so only the fixed number from GetId sets it
 * apart.
 */
using System.IO;
using UnityEngine;

public class ResResetSigninMessage : Message {
    public ResResetSigninMessage()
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
        return 305102;
    }
}
