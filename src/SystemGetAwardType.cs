/// <summary>
/// System ids of ResRewardResultMessage.SystemType; they are the SystemType values.
/// </summary>
public enum SystemGetAwardType
{
    GetAwardTypeActIst = (int)SystemType.ActivityInstance,
}
