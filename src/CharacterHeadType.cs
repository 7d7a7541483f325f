/// <summary>
/// 角色头像类型
/// </summary>
public enum CharacterHeadType
{
    /// <summary>
    /// Normal is fixed at 0; the two mood heads follow as 1 and 2.
    /// </summary>
    Normal = 0, //常规头像,在打开窗口,播放旁白时生效,优先级大于情绪头像
    NormalCondition,    //情绪头像,默认头像,在窗口恢复缺省状态下生效
    GouCondition        //情绪头像,处于"买枸杞"引导阶段时生效
}
