/// <summary>
/// Results of claiming a camp reward: Success, invalid camp, or unmet condition.
/// </summary>
public enum CampGetRewardResult
{
    Success,
    InvalidCamp,
    NotMeetRewardCondition
}
