/// <summary>
/// Starts at 1, so a default of 0 matches no mail type.
/// </summary>
public enum MailType
{
    Activity = 1,  // 活动
    Arena,         // 竞技场
    Butterfly,     // 探奇
    GangInstance,  // 公会副本
    Operating,     // 运营活动
    LimitArena,    // 限时竞技场
    GangBattle,    // 公会战
    TopArena       // 巅峰竞技场
                            
}
