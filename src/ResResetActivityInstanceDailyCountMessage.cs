/*
 * Message with no fields; its empty Serialize and Deserialize leave the ID 833204 as its only
 * content.
 */
using UnityEngine;

public class ResResetActivityInstanceDailyCountMessage : Message
{

    public ResResetActivityInstanceDailyCountMessage() { }

    public override void Serialize(System.IO.Stream stream)
    {
    }

    public override void Deserialize(System.IO.Stream stream)
    {
    }

    public override int GetId()
    {
        return 833204;
    }
}
