public enum AttackerType
{
    /// <summary>
    /// Base is 0, so the default attacker type is Base.
    /// </summary>
    Base,
    Actor,
    // Other names the attack states use for the unset value.
    None = Base,
    Default = Base,
}
