public enum AttackerType
{
    /// <summary>
    /// Base is 0, so the default attacker type is Base.
    /// </summary>
    Base,
    Actor
}
