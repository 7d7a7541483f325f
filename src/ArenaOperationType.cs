/// <summary>
/// Arena operations; StartArena, value zero, is the only member.
/// </summary>
public enum ArenaOperationType
{
    StartArena,
}
