/// <summary>
/// Seven results valued 0 to 6; Succeed aliases Success at zero.
/// </summary>
public enum ChangeGangNameResult
{
    Success,
    NoPrivillege,
    IllegalCharacter,
    NoChangeItem,
    EqualCurGangName,
    NameTooShort,
    NameTooLong,
    Succeed = Success,
}
