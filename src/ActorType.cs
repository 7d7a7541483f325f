/// <summary>
/// Splits actors into Character, value zero, and Monster, value one.
/// </summary>
public enum ActorType
{
    Character,
    Monster
}
