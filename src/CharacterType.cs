public enum CharacterType
{
    /// <summary>
    /// None is 0; Damage, Agile and Technique are explicit 1 to 3.
    /// </summary>
    None = 0,
    Damage = 1,//力
    Agile = 2,//敏
    Technique = 3,//技
}
