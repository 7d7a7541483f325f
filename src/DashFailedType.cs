/// <summary>
/// Three dash failures valued 0 to 2, with DefenseBroken and StaminaLack as aliases.
/// </summary>
public enum DashFailedType
{
    IsDefenceBroken,    //防御破坏
    NotEnoughSp,    //不够体力
    Cooling = 2,
    DefenseBroken = IsDefenceBroken,
    StaminaLack = NotEnoughSp,
}
