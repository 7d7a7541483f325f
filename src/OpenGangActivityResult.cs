/// <summary>
/// Success is 0; explicit codes 1 to 4 name failures.
/// </summary>
public enum OpenGangActivityResult
{
    Success = 0,
    NotGangMember = 1,
    NotEnoughActive = 2,
    ActivityNotUnlock = 3,
    ActivityAlreadyOpen = 4,
}
