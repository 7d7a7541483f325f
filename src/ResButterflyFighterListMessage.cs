/// <summary>
/// The butterfly line-up: the character ids of the fighters, laid out as ResArenaFighterListMessage,
/// whose class the butterfly handler reads it as. Id 902242.
/// </summary>
public class ResButterflyFighterListMessage : ResArenaFighterListMessage
{
    public ResButterflyFighterListMessage() { }

    public override int GetId()
    {
        return 902242;
    }
}
