/// <summary>
/// Repeats CampSubPanelType's nine members with the same values 0 to 8.
/// </summary>
public enum CampSubPanelTypeSpecial
{
    None,
    SingleReward,
    MultipleReward,
    SingleExchange,
    MultipleExchange,
    Ranking,
    Announcement,
    System,
    SpecialExchange

}
