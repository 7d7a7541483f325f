/// <summary>
/// 角色额外类型
/// </summary>
public enum ActorMiscType
{
    /// <summary>
    /// None is 0; Ghost is the last member at 6.
    /// </summary>
    None, 
    Boss,              //Boss类型
    BossDisableHpBar,  //BOSS血条不显示
    FinalBoss,         //最终BOSS
    Player,            //玩家
    MainPlayer,        //主玩家
    Ghost,             //动态分身(鬼魂技能)
    Normal = None,
    Destructible = 7,
}
