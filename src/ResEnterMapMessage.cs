/// <summary>
/// Tells the result of entering the world boss map, laid out as ResEnterWorldBossMapMessage, whose
/// class the world boss handler reads it as (Result 0 is success). Id 915241.
/// </summary>
public class ResEnterMapMessage : ResEnterWorldBossMapMessage
{
    public ResEnterMapMessage() { }

    public override int GetId()
    {
        return 915241;
    }
}
