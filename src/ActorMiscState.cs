/// <summary>
/// 额外状态, 可组合, 不影响baseState, 用于实现部分设计逻辑
/// </summary>
public enum ActorMiscState
{
    /// <summary>
    /// Values are sequential 0 to 3, with StandUp fixed at 0.
    /// </summary>
    StandUp = 0,    //起身
    DefendBroken,       //防御破坏
    DefendRecovered,    //防御恢复
    FallDown,           //倒地
}
