/// <summary>
/// Rarity values 0 to 5; SuperAwaken aliases SuperCaptain at three.
/// </summary>
public enum CharacterRarity
{
    None = 0,
    Common,
    Captain,
    SuperCaptain,
    ZeroDivision,
    LordOfTheSoul,
    SuperAwaken = SuperCaptain,
}
