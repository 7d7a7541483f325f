/// <summary>
/// Eight results valued 0 to 7; CanExceedGrowth shares Success's zero value.
/// </summary>
public enum CharacterExceedGrowthResult
{
    Success,
    CharacterBasicSuccess,
    SystemNotOpen,
    CharacterLocked,
    CharacterNoStage,
    CharcterEquipNoLevel,
    ItemNotEnough,
    MaxLevel,
    CanExceedGrowth = Success,
}
