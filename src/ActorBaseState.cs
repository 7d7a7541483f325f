public enum ActorBaseState
{
    /// <summary>
    /// One bit per state, so masks combine with OR; no member equals 0.
    /// </summary>
    Idle = 1 << 0,            //待机状态
    Stun = 1 << 1,            //眩晕
    Defend = 1 << 2,          //防御
    Dash = 1 << 3,            //冲刺
    Run = 1 << 4,             //跑步
    Attack = 1 << 5,          //普攻
    SkillAttack = 1 << 6,     //技能攻击
    OnHurt = 1 << 7           //受击
}
