public enum CharacterSpecialType
{
    /// <summary>
    /// Bits 1, 2, 4 and 8; ALL (0xFF) also sets four unnamed higher bits. None (0) is no type.
    /// </summary>
    None = 0,
    Power = 0x01,
    Skill = 0x02,
    Control = 0x04,
    Extreme = 0x08,
    ALL = 0xFF,
}
