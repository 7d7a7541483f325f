/// <summary>
/// Values start at 15, so a default-zero value matches neither member.
/// </summary>
public enum FriendshipAttributeColor
{
    NotActive = 15,
    Active = 16
}
