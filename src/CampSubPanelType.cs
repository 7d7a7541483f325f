/// <summary>
/// Nine camp sub-panel kinds valued 0 to 8, with None at zero.
/// </summary>
public enum CampSubPanelType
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
