/// <summary>
/// 角色属性改变类型
/// </summary>
public enum CharacterChangedType
{
    /// <summary>
    /// Add is 0; StaticBlood is the last member at 4.
    /// </summary>
    Add,    //添加(解锁，提升品阶，提升等级)
    Unlock,
    StageUp,
    ExceedGrowth,
    StaticBlood,
    Info,
}
