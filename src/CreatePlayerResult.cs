/// <summary>
/// Player creation results: Success, existing name, illegal character or unknown error.
/// </summary>
public enum CreatePlayerResult
{
    Success,
    ExistName,
    IllegalCharacter,
    UnknowError
}
