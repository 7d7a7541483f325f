/// <summary>
/// Butterfly count kinds: Start at zero and Graduate at one.
/// </summary>
public enum ButterflyCountType
{
    Start,
    Graduate
}
