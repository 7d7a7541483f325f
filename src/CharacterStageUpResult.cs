/// <summary>
/// Five stage-up results valued 0 to 4, with Success at zero.
/// </summary>
public enum CharacterStageUpResult
{
    Success,
    MoneyNotEnough,
    ExceedMaxStageLevel,
    ItemNotEnough,
    Invalid
}
