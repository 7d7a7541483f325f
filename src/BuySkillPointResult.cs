/// <summary>
/// Buying a skill point gives Success, ExceedMaxSkillPoint or NoEnoughSoul.
/// </summary>
public enum BuySkillPointResult
{
    Success,
    ExceedMaxSkillPoint,
    NoEnoughSoul,
}
