/// <summary>
/// System ids of ResRewardResultMessage.SystemType; they are the SystemType values.
/// </summary>
public enum ARTEMIS_SYSTEM
{
    GIRL = (int)SystemType.Girls,
}
