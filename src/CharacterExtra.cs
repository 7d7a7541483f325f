public struct CharacterExtra
{
    /// <summary>
    /// In a default instance state is CharacterExtraState.None and isUsed is false.
    /// </summary>
    public int charId;//角色id
    public bool isUsed;//图鉴是否解锁
    public float hp;//角色血量
    public CharacterExtraState state;//角色状态
}
