/// <summary>
/// 角色动画状态及参数Hash值
/// </summary>
public struct ActorAnimatorHash
{
    //角色状态Hash
    public int idleStateHash;   //待机
    
    //角色动画参数Hash
    public int skillAttackParamHash;    //技能释放阶段，return 1:释放技能，return 2:搓招无法命中取消技能
    /// <summary>
    /// Uses the same return codes as skillAttackParamHash, for a second parameter.
    /// </summary>
    public int skillAttackP2ParamHash;  //技能释放阶段，return 1:释放技能，return 2:搓招无法命中取消技能
    public int attackIdParamHash;   //技能just frame，表示当前攻击的攻击id，可用于清理当前攻击
}
