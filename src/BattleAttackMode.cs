/// <summary>
/// A system's AutoAttack setting in SystemGlobalConfig: 1 lets its battles be fought automatically.
/// </summary>
public enum BattleAttackMode
{
    Enable = 1,
}
