/// <summary>
/// The system a FightReward event's parameter is keyed by; the keys are SystemType values
/// (Destiny asks with 1, SoulTrial with 2), so the story levels' reward multiply is Levels.
/// </summary>
public enum CampSystemType
{
    RewardMulitply = (int)SystemType.Levels,
}
