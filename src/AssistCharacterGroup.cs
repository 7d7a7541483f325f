/// <summary>
/// Two assist character groups: SelfCharacter at zero, GangCharacter at one.
/// </summary>
public enum AssistCharacterGroup
{
    SelfCharacter,
    GangCharacter
}
