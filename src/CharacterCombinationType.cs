public enum CharacterCombinationType
{
    /// <summary>
    /// Any is set to 0 explicitly, so an unset combination means Any.
    /// </summary>
    Any = 0,
    CurCharacter, //限定角色
    AnyCharacterExceptCurCharacter, //除限定角色外的任意角色
    SelfCharacter, //固定自己的角色
}
