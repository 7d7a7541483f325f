/// <summary>
/// 角色效果类型
/// </summary>
public enum ActorEffectType
{
    /// <summary>
    /// Normal is 0 and is the default when no type is set.
    /// </summary>
    Normal,             //普通：目标位置直接播放特效
    Followed,           //跟随：目标有什么动作，特效也跟着有什么动作
    Screen,             //跟随屏幕：特效跟随屏幕
    Middle              //跟随行中Middle点：角色形象占用的行中部分
}
